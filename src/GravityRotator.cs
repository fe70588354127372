using UnityEngine;

public class GravityRotator : MonoBehaviour
{
    public float gravityStrength = 9.81f; // Or any magnitude you want

    void Update()
    {
        // Set gravity based on the object's down direction
        Physics2D.gravity = -transform.up * gravityStrength;
    }
}
