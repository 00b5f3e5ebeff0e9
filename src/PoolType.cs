/// <summary>
/// What PoolManager pools, one pooler each in this order. EnemyShip takes its explosion clip from
/// AudioManager.explosionsClips at explosionType - ExplosionSmall.
/// </summary>
public enum PoolType {
    Bullet,
    BulletHitSmall,
    Coin,
    ExplosionSmall = 6,
    ExplosionLarge
}
