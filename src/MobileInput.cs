/*
 * Holds static mobile button state that UI button events set and other code reads, so every
 * instance shares the same values.
 */
using UnityEngine;

public class MobileInput : MonoBehaviour
{
    public static float HorizontalInput { get; set; }
    public static bool JumpPressed { get; set; }

    public void PressLeft() => HorizontalInput = -1f;
    public void PressRight() => HorizontalInput = 1f;
    public void ReleaseMove() => HorizontalInput = 0f;

    public void PressJump() => JumpPressed = true;
    public void ResetJump() => JumpPressed = false;

    void LateUpdate()
    {
        // Clearing this in LateUpdate means a jump press lasts at most until the end of the frame
        // in which it was set.
        JumpPressed = false; // reset each frame
    }
}
