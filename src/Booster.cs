/*
 * Sets a tagged Player's velocity outright when it enters this trigger, launching it along a
 * configurable direction at a fixed speed, and draws that direction in the editor.
 */
using UnityEngine;

public class Booster : MonoBehaviour
{
    public Vector2 launchDirection = Vector2.up;
    public float launchForce = 10f;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Rigidbody2D rb = other.GetComponent<Rigidbody2D>();
            // Any existing velocity is discarded, so every launch is the same however the player
            // arrives; a zero launchDirection normalizes to zero and stops the player.
            if (rb != null)
            {
                // Apply the launch force instantly
                rb.linearVelocity = launchDirection.normalized * launchForce;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Vector3 start = transform.position;
        // The gizmo shows direction only: the line is 2 units long whatever launchForce is.
        Vector3 end = start + (Vector3)(launchDirection.normalized * 2f);
        Gizmos.DrawLine(start, end);
        Gizmos.DrawSphere(end, 0.1f);
    }
}
