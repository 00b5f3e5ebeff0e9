/// <summary>
/// A player ship's shop state: not bought, bought, or the one in use.
/// </summary>
public enum OwnerStatus {
    NotOwned,
    Owned,
    Equipped
}
