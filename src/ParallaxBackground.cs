/*
 * Moves this object by a fraction of each frame's camera movement, which creates a parallax
 * effect.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    public Transform cameraTransform;
    public float parallaxEffect = 0.5f;

    private Vector3 lastCameraPosition;

    void Start()
    {
        // Falls back to the main camera when none is assigned.
        if (cameraTransform == null)
            cameraTransform = Camera.main.transform;

        lastCameraPosition = cameraTransform.position;
    }

    void LateUpdate()
    {
        Vector3 deltaMovement = cameraTransform.position - lastCameraPosition;
        // Only x and y follow the camera. With 0.5, a camera step of 4 units moves the background
        // 2, so on screen it appears to drift back by 2.
        transform.position += new Vector3(deltaMovement.x * parallaxEffect,
                                          deltaMovement.y * parallaxEffect,
                                          0);
        lastCameraPosition = cameraTransform.position;
    }
}
