/*
 * Base for player and enemy ships: Awake clones AudioManager's ship audio prefab three times, so
 * AudioManager.instance must exist before any ship wakes, and OnEnable restores full health and
 * visibility whenever a ship is turned back on. Either DoActions form moves the ship and asks to
 * fire, and a timer that Update counts down spaces out the shots. TakeDamage lowers health,
 * refreshes the player's HUD bar or an enemy's own bar, and at zero either starts DestructEnemy or
 * explodes the player ship and ends the game.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

/// <summary>
/// Health, movement, firing and death shared by the player's ships and the enemies.
/// </summary>
public class Ship : MonoBehaviour {
    public int maxHealth = 10;
    public int curHealth;
    public float horizontalSpeed = 5;
    public float verticalSpeed = 5;
    public int projectileDamage = 1;
    // The delay between shots in seconds, which upgrades lower.
    public float fireRate = 0.25f;
    public bool semiAuto;
    public float shipSize = 0.5f;
    public PoolType explosionType = PoolType.ExplosionSmall;
    [HideInInspector]
    public AudioSource explosionSource;
    private AudioSource shootSource;
    private AudioSource hitSource;
    /// <summary>
    /// Seconds until the next shot is allowed; it keeps falling below zero while idle, so the first
    /// shot after a wait goes off at once.
    /// </summary>
    private float fireTimer;

    public virtual void Awake() {
        AudioManager audio = AudioManager.instance;
        // A ship's tag decides whether its shots sound through the player or the enemy mixer
        // group.
        shootSource = AddAudioSource(CompareTag(Tags.player) ? audio.playerMixerGroup : audio.enemyMixerGroup);
        hitSource = AddAudioSource(audio.hitMixerGroup);
        explosionSource = AddAudioSource(audio.explosionMixerGroup);
    }

    /// <summary>
    /// A ship comes back with full health, seen and hittable again.
    /// </summary>
    public virtual void OnEnable() {
        curHealth = maxHealth;
        // Turns back on the collider and sprite that DestructEnemy switched off.
        GetComponent<Collider2D>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;
    }

    public virtual void Update() {
        fireTimer -= Time.deltaTime;
    }

    public void DoActions(float horizontal, float vertical, bool fire) {
        if (GameManager.instance.paused || curHealth <= 0) {
            return;
        }

        // Scaled by frame time: with horizontal 1, speed 5 and a 0.02 s frame, the ship moves 0.1
        // units.
        transform.Translate(new Vector3(horizontal * horizontalSpeed, vertical * verticalSpeed, 0) * Time.deltaTime);
        FireWhenReady(fire);
    }

    public void DoActions(Vector3 target, bool fire, float followSpeed) {
        if (GameManager.instance.paused || curHealth <= 0) {
            return;
        }

        // followSpeed is the fraction of the remaining distance covered per call; 0.5 closes half
        // the gap each frame.
        transform.position = Vector3.Lerp(transform.position, target, followSpeed);
        FireWhenReady(fire);
    }

    private void FireWhenReady(bool fire) {
        if (fire && fireTimer <= 0) {
            Fire();
            // With fireRate 0.25 and 0.1 s frames the timer goes 0.25, 0.15, 0.05, -0.05, so a
            // held fire shoots every third frame.
            fireTimer = fireRate;
        }
    }

    public void Fire() {
        bool fromPlayer = CompareTag(Tags.player);
        GameObject bullet = PoolManager.current.GetPooledObject(PoolType.Bullet, transform.position);
        bullet.GetComponent<Bullet>().InitializeBullet(projectileDamage, fromPlayer);
        AudioClip[] clips = AudioManager.instance.shootClips;
        // The integer Random.Range excludes its upper bound, so every clip index from 0 to Length
        // - 1 can come up.
        Utils.PlayAudio(shootSource, clips[Random.Range(0, clips.Length)], 0.5f, 0.1f);
    }

    public void InitializeShip() {
        curHealth = maxHealth;
        GUIManager.instance.UpdateHealthBar(curHealth, maxHealth);
    }

    public void TakeDamage(int damage) {
        if (curHealth <= 0) {
            return;
        }

        // Clamped at zero: a ship with 3 health hit for 5 ends at 0, not -2.
        curHealth = Mathf.Max(curHealth - damage, 0);
        Utils.PlayAudio(hitSource, AudioManager.instance.hitClip, 0.5f, 0.2f);
        EnemyShip enemy = this as EnemyShip;
        // Player ships show their health on the shared HUD bar, while an enemy only updates a bar
        // of its own when it has one, such as the boss.
        if (!enemy) {
            GUIManager.instance.UpdateHealthBar(curHealth, maxHealth);
        } else if (enemy.healthBar) {
            enemy.healthBar.value = curHealth;
        }

        if (curHealth > 0) {
            return;
        }
        if (enemy) {
            StartCoroutine(DestructEnemy(true));
        } else {
            PoolManager.current.GetPooledObject(explosionType, transform.position);
            // A player's death leaves its explosion and ends the game.
            GameManager.instance.EndGame();
        }
    }

    /// <summary>
    /// The enemy explodes and leaves play; with reward, OnDeath pays out and plays its clip before
    /// the enemy turns off. Nothing here changes Spawner.spawnedEnemies, which EndGame walks.
    /// </summary>
    public IEnumerator DestructEnemy(bool reward) {
        // An enemy already out of play gets no second explosion.
        if (!gameObject.activeSelf) {
            yield break;
        }

        PoolManager.current.GetPooledObject(explosionType, transform.position);
        if (reward) {
            // The ship is hidden and cannot be hit but stays active, which a coroutine needs in
            // order to keep running.
            GetComponent<Collider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            // Waits until OnDeath finishes before the enemy turns off.
            yield return StartCoroutine(((EnemyShip)this).OnDeath());
        }
        gameObject.SetActive(false);
    }

    private AudioSource AddAudioSource(AudioMixerGroup group) {
        AudioSource source = Instantiate(AudioManager.instance.shipAudioPrefab).GetComponent<AudioSource>();
        // Parented so the sound follows the ship and is owned by it.
        source.transform.SetParent(transform);
        source.outputAudioMixerGroup = group;
        return source;
    }
}
