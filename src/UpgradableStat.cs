/// <summary>
/// The stats an upgrade raises; ShopManager asks GetUpgradeValue about the first four.
/// </summary>
public enum UpgradableStat {
    Armor,
    Damage,
    Speed,
    FireRate,
    Price
}
