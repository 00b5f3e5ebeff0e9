/// <summary>
/// The tags the scene's ships carry.
/// </summary>
public static class Tags {
    public const string player = "Player";
    public const string enemy = "Enemy";
}
