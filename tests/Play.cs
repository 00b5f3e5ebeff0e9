using System;
using UnityEngine;
using Xunit;

// The engine's stand-in is one scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene and plays it as a player would.</summary>
static class Play {
    /// <summary>A fresh start with an empty save, or a second run that finds the save.</summary>
    public static void Start(bool keepSave = false, bool touch = false) {
        if (!keepSave) {
            PlayerPrefs.DeleteAll();
        }
        Host.Reset();
        UnityEngine.Random.InitState(1);
        GameScene.Build(touch);
    }

    /// <summary>From a fresh start to the upgrade screen, where the run has been saved.</summary>
    public static void FirstRunEnded() {
        Start();
        Run("click GUI MainToNewGame", "frames 1", "key Escape", "frames 1", "release Escape");
    }

    public static string Run(params string[] commands) {
        string output = "";
        foreach (string command in commands) {
            output += Commands.Run(command);
        }
        return output;
    }

    public static PlayerShip Ship => GameManager.instance.currentPlayerShip;

    public static EnemyShip WaitForEnemy(Predicate<EnemyShip> which) {
        for (int frame = 0; frame < 1500; frame++) {
            Host.Frame();
            EnemyShip enemy = Spawner.instance.spawnedEnemies.Find(e => e.gameObject.activeSelf && which(e));
            if (enemy) {
                return enemy;
            }
        }
        throw new Exception("no enemy came");
    }

    /// <summary>Flies up or down with the keys until level with y.</summary>
    public static void FlyTo(float y) {
        KeyCode key = y > Ship.transform.position.y ? KeyCode.W : KeyCode.S;
        Host.PressKey(key);
        while (Math.Abs(Ship.transform.position.y - y) > 0.1f) {
            Host.Frame();
        }
        Host.ReleaseKey(key);
    }
}
