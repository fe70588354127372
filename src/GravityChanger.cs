/*
 * On Player contact, sets the global 2D gravity that affects every physics body to the chosen
 * direction at strength 9.81, and asks the player's PlayerRotation to turn to a fixed Z angle.
 */
using UnityEngine;

public class GravityChanger : MonoBehaviour
{
    public Vector2 newGravityDirection = Vector2.down;
    public float rotationSpeed = 180f;
    public float targetRotationZ; // Final Z rotation

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // The direction is not normalized, so a vector of length 2 doubles the gravity.
            Physics2D.gravity = newGravityDirection * 9.81f;

            PlayerRotation rotation = other.GetComponent<PlayerRotation>();
            if (rotation != null)
            {
                rotation.RotateToAngle(targetRotationZ);
            }
        }
    }
}
