/*
 * Drives an enemy each frame: it always pushes left, may bob up and down within limits set by its
 * spawn height and the screen edges, and may halt at an x limit. All of this goes through the base
 * Ship's DoActions. On death it drops a coin worth cashReward and awards score and cash. It then
 * waits for its explosion sound, and for a boss it hides the bar and restarts the spawner only
 * after that sound ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EnemyShip : Ship {
    public bool verticalMove;
    public bool stopAdvancement;
    public float stopValue;
    public int scoreReward = 10;
    public int cashReward = 10;
    private float stopPosLimit;
    public float verticalLimit = 2;
    private int verticalDir = 1;
    public bool isBoss;
    public Slider healthBar;
    private float origY;

    public override void OnEnable() {
        base.OnEnable();
        // The spawn height is taken on each enable, so a pooled enemy bobs around its new
        // position.
        origY = transform.position.y;

        if (healthBar) {
            // The right screen edge minus 1.2 and stopValue. For example, an edge of 9 with a
            // stopValue of 2 gives 5.8, where a stopAdvancement enemy stops moving left.
            stopPosLimit = ScreenManager.instance.topRight.x - 1.2f - stopValue;
            healthBar.maxValue = maxHealth;
            healthBar.value = curHealth;
            SetHealthbarActive(true);
        }
    }

    public override void Update() {
        base.Update();
        Vector3 curPos = transform.position;

        if (verticalMove) {
            // Direction flips only while still heading outward, so a ship past a bound turns back
            // once instead of flipping every frame.
            if (curPos.y >= origY + verticalLimit || curPos.y > ScreenManager.instance.topRight.y - shipSize) {
                if (verticalDir == 1) {
                    verticalDir = -1;
                }
            }
            if (curPos.y <= origY - verticalLimit || curPos.y < ScreenManager.instance.bottomLeft.y + shipSize) {
                if (verticalDir == -1) {
                    verticalDir = 1;
                }
            }
        } else {
            // Without vertical movement, the direction is forced to zero so DoActions gets no
            // vertical input.
            if (verticalDir != 0) {
                verticalDir = 0;
            }
        }

        // -1 means it always moves left unless the stop check below holds.
        float horizontalAmt = -1;

        if (stopAdvancement && curPos.x <= stopPosLimit) {
            horizontalAmt = 0;
        }

        DoActions(horizontalAmt, verticalDir, true);
    }

    public IEnumerator OnDeath() {
        GameObject coin = PoolManager.current.GetPooledObject(PoolType.Coin, transform.position);
        coin.GetComponent<Pickup>().Initialize(cashReward);
        ScoreManager.instance.ChangePlayerCashScore(scoreReward, cashReward);
        if (isBoss) {
            SetHealthbarActive(false);
        }

        // The clip index counts from ExplosionSmall, so types before it would give a negative index.
        yield return StartCoroutine(Utils.PlayAudioWait(explosionSource, AudioManager.instance.explosionsClips[explosionType - PoolType.ExplosionSmall], 0.8f, 0.2f));

        if (isBoss) {
            Spawner.instance.StartSpawning();
        }
    }

    // An enemy that leaves play without OnDeath (the run ended) takes its bar with it.
    void OnDisable() {
        if (healthBar) {
            SetHealthbarActive(false);
        }
    }

    private void SetHealthbarActive(bool active) {
        healthBar.transform.parent.parent.gameObject.SetActive(active);
    }
}
