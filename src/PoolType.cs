/// <summary>
/// What PoolManager pools, one pooler each in this order. Explosions start at 6, since EnemyShip
/// takes its clip from AudioManager.explosionsClips at explosionType - 6.
/// </summary>
public enum PoolType {
    Bullet,
    BulletHitSmall,
    Coin,
    ExplosionSmall = 6,
    ExplosionLarge
}
