/*
 * Runs each game run and owns the player's ships. Awake creates every player ship prefab switched
 * off, numbers each by its index and equips the first. StartGame starts the Spawner on this same
 * object and places the equipped ship at the origin. EndGame destroys the spawned enemies, turns
 * off the pickups, stops spawning and hands off to the upgrade screen. Pausing sets Time.timeScale
 * and hides or shows the touch controls.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
    public static GameManager instance = null;
    [SerializeField]
    private GameObject[] playerShipPrefabs;
    [HideInInspector]
    public List<PlayerShip> playerShips = new List<PlayerShip>();
    public List<GameObject> allPickups = new List<GameObject>();
    public bool paused;
    public int roundCount;

    public PlayerShip currentPlayerShip;
    private Spawner spawner;
    public bool touchSupported;

    void Awake() {
        instance = this;
        // The Spawner must sit on the same GameObject.
        spawner = GetComponent<Spawner>();
        InitializePlayerShips();
    }

    public void StartGame() {
        spawner.StartSpawning();
        currentPlayerShip.InitializeShip();

        currentPlayerShip.transform.position = Vector3.zero;
        currentPlayerShip.gameObject.SetActive(true);
    }

    public void EndGame() {
        foreach (var enemy in spawner.spawnedEnemies) {
            // Each enemy's destruction runs as a coroutine on this manager, with false passed in.
            StartCoroutine(enemy.DestructEnemy(false));
        }

        foreach (var pickup in allPickups) {
            pickup.SetActive(false);
        }
        // The list is replaced after all its pickups are turned off, so the next run starts empty.
        allPickups = new List<GameObject>();

        spawner.StopSpawning();
        currentPlayerShip.gameObject.SetActive(false);
        GUIManager.instance.PlayingToUpgrade();
    }

    public void ChangeShips(PlayerShip newShip) {
        if (currentPlayerShip) {
            // The old ship goes back to Owned, so at most one ship is Equipped at a time.
            currentPlayerShip.ownerStatus = OwnerStatus.Owned;
        }

        newShip.ownerStatus = OwnerStatus.Equipped;
        currentPlayerShip = newShip;
    }

    private void InitializePlayerShips() {
        for (int i = 0; i < playerShipPrefabs.Length; i++) {
            var ship = Instantiate(playerShipPrefabs[i]);
            ship.gameObject.SetActive(false);
            playerShips.Add(ship.GetComponent<PlayerShip>());
            // shipId equals the list index, which the shop relies on to look ships up by index.
            playerShips[i].shipId = i;
        }

        // Needs at least one prefab, or the index here is out of range.
        ChangeShips(playerShips[0]);
    }

    public void PauseGame() {
        GUIManager.instance.SetTouchControlActive(false);
        // With timeScale at zero, Time.deltaTime is zero, so movement scaled by it stops.
        Time.timeScale = 0;
        paused = true;
    }

    public void UnPauseGame() {
        GUIManager.instance.SetTouchControlActive(true);
        Time.timeScale = 1;
        paused = false;
    }

    public void IncreaseRoundCount() {
        roundCount++;
        GUIManager.instance.UpdateRoundNumber();
    }

    public void ResetRoundCount() {
        roundCount = 0;
        GUIManager.instance.UpdateRoundNumber();
    }

    public bool IsTouchPlatform() {
        // True if the platform reports touch, if any touch has been seen at runtime, or if this is
        // a mobile platform.
        return Input.touchSupported || touchSupported || Application.isMobilePlatform;
    }
}
