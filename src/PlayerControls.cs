using UnityEngine.InputSystem;

/// <summary>
/// The project's input actions, as the Input System generates them: a Player map whose Pause
/// action is bound to Escape.
/// </summary>
public class PlayerControls
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable() => Player.Pause.Enable();
    public void Disable() => Player.Pause.Disable();

    public class PlayerActions
    {
        public InputAction Pause { get; } = new InputAction("Pause", binding: "<Keyboard>/escape");
    }
}
