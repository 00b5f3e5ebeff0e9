using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends enemies in from the right, and the boss every bossInterval enemies. Spawning stops while
/// the boss lives; its OnDeath starts it again.
/// </summary>
public class Spawner : MonoBehaviour {
    public static Spawner instance;
    public GameObject[] enemyPrefabs;
    public GameObject bossPrefab;
    public float spawnDelay = 2;
    public int bossInterval = 10;
    public int enemyCount;
    [HideInInspector]
    public List<EnemyShip> spawnedEnemies = new List<EnemyShip>();

    void Awake() {
        instance = this;
    }

    public void StartSpawning() {
        StopAllCoroutines();
        StartCoroutine(Spawn());
    }

    public void StopSpawning() {
        StopAllCoroutines();
    }

    private IEnumerator Spawn() {
        while (true) {
            yield return new WaitForSeconds(spawnDelay);
            enemyCount++;
            if (enemyCount % bossInterval == 0) {
                SpawnEnemy(bossPrefab);
                yield break;
            }
            SpawnEnemy(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)]);
        }
    }

    /// <summary>
    /// Reuses an enemy of that prefab that is out of play, else makes one.
    /// </summary>
    private void SpawnEnemy(GameObject prefab) {
        EnemyShip enemy = spawnedEnemies.Find(e => !e.gameObject.activeSelf && e.name == prefab.name + "(Clone)");
        if (!enemy) {
            enemy = Instantiate(prefab).GetComponent<EnemyShip>();
            spawnedEnemies.Add(enemy);
        }

        // Placed while inactive, so OnEnable centres its vertical move on the new height.
        enemy.gameObject.SetActive(false);
        ScreenManager screen = ScreenManager.instance;
        float y = Random.Range(screen.bottomLeft.y + enemy.shipSize, screen.topRight.y - enemy.shipSize);
        enemy.transform.position = new Vector3(screen.topRight.x + enemy.shipSize, y, 0);
        enemy.gameObject.SetActive(true);
    }
}
