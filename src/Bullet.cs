/*
 * Moves a bullet each frame, and when it touches an enemy or the player it spawns a pooled hit
 * effect, sends TakeDamage with its damage and turns itself off.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour {
    public float speed = 50;
    public TrailRenderer trail;
    [HideInInspector]
    public int damage;
    private int direction = 1;
    private float trailTime;
    public PoolType bulletHitType = PoolType.BulletHitSmall;

    void Update() {
        transform.Translate(transform.right * direction * speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag(Tags.enemy) || other.CompareTag(Tags.player)) {
            PoolManager.current.GetPooledObject(bulletHitType, transform.position);

            other.SendMessage("TakeDamage", damage, SendMessageOptions.DontRequireReceiver);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called on each shot. The layer and travel direction are set for every owner, so a bullet
    /// reused from the pool never keeps the last owner's settings.
    /// </summary>
    public void InitializeBullet(int damage, bool fromPlayer) {
        StartCoroutine(ResetTrail());
        this.damage = damage;

        if (fromPlayer) {
            gameObject.layer = LayerMask.NameToLayer("BulletPlayer");
            direction = 1;
        } else {
            gameObject.layer = LayerMask.NameToLayer("BulletEnemy");
            direction = -1;
        }
    }

    /// <summary>
    /// Sets the trail time to zero for one frame so the trail left from its last position drops
    /// out. It then restores the stored length.
    /// </summary>
    private IEnumerator ResetTrail() {
        trailTime = trail.time;
        trail.time = 0;

        yield return new WaitForEndOfFrame();
        trail.time = trailTime;
    }
}
