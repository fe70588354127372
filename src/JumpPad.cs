/*
 * Launches a Player entering this trigger with an impulse along launchDirection after zeroing its
 * vertical speed, and draws that direction in the editor.
 */
using UnityEngine;

public class JumpPad : MonoBehaviour
{
    public float launchForce = 15f;
    public Vector2 launchDirection = Vector2.up;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Rigidbody2D rb = other.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                // Reset the player's velocity so the full impulse applies
                rb.linearVelocity = new Vector2(rb.linearVelocity.x, 0f);
                // As an impulse, the change in speed is launchForce divided by the body's mass: 15
                // on a mass-2 body adds 7.5 units per second. Horizontal speed is kept.
                rb.AddForce(launchDirection.normalized * launchForce, ForceMode2D.Impulse);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Vector3 start = transform.position;
        // The gizmo line has a fixed length of 2 units regardless of launchForce.
        Vector3 end = start + (Vector3)(launchDirection.normalized * 2f);
        Gizmos.DrawLine(start, end);
        Gizmos.DrawSphere(end, 0.1f);
    }
}
