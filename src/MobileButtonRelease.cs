/*
 * Zeroes the shared mobile horizontal input whenever a pointer is released over this UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MobileButtonRelease : MonoBehaviour, IPointerUpHandler
{
    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("Pointer released!");
        MobileInput.HorizontalInput = 0f; // This resets movement
    }
}
