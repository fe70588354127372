/*
 * Sets the object's rotation to a z angle, zeroing x and y.
 */
using UnityEngine;

public class PlayerRotation : MonoBehaviour
{
    public void RotateToAngle(float targetZ)
    {
        transform.eulerAngles = new Vector3(0f, 0f, targetZ);
    }
}
