/// <summary>
/// The rebindable actions, in the order of KeyConfiguration's prompts and SaveManager's key slots.
/// </summary>
public enum Keys {
    Up,
    Down,
    Left,
    Right,
    Fire,
    Escape,
    Pause
}
