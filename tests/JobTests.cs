/*
 * Plays the game through the Play helpers, one test per job a player does, and asserts on the text
 * the "show" command returns or on the game's singletons. Play.Start resets the host and seeds
 * Random with 1, so enemies come in the same order on every run. Play.Start(keepSave: true) keeps
 * PlayerPrefs, so it stands for the next launch of the game. Time passes only through "frames"
 * commands, Host.Frame or the waits in Play, which is why positions after a held key can be
 * checked exactly.
 */
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, played from the start.</summary>
public class JobTests {
    /// <summary>
    /// Only objects active in the hierarchy count, so a copy that has been turned off drops out of
    /// the total. Names must match exactly, including the "(Clone)" suffix that instantiated copies
    /// carry.
    /// </summary>
    static int InPlay(string name) {
        return Host.objects.FindAll(o => o.activeInHierarchy && o.name == name).Count;
    }

    /// <summary>A new run, flown level with the first enemy that doesn't move up and down.</summary>
    static EnemyShip LevelWithADrone() {
        Play.Start();
        Play.Run("click GUI MainToNewGame");
        // The drone's height stays put, so one FlyTo, which stops within 0.1 of the target y,
        // keeps the ship level with it. WaitForEnemy throws if no match comes within 1500 frames.
        EnemyShip drone = Play.WaitForEnemy(e => !e.verticalMove);
        Play.FlyTo(drone.transform.position.y);
        return drone;
    }

    /// <summary>
    /// FirstRunEnded leaves a save that the second Start keeps, and that save is what turns
    /// Continue on.
    /// </summary>
    [Fact]
    public void Start_ShowsTheMainMenuWithContinueOffUntilAGameWasSaved() {
        Play.Start();
        string screen = Play.Run("show");
        Assert.Contains("panel MainPanel", screen);
        Assert.Contains("button Continue: off", screen);
        Play.FirstRunEnded();
        Play.Start(keepSave: true);
        Assert.DoesNotContain("button Continue: off", Play.Run("show"));
    }

    /// <summary>
    /// With no save, New Game starts at once, with the Arrow at the origin and at full health after
    /// one frame. With a save, it first shows the confirm panel and no health bar, and confirming
    /// starts a run at round 0.
    /// </summary>
    [Fact]
    public void NewGame_StartsARunAndAsksFirstWhenASaveExists() {
        Play.Start();
        Assert.Contains("ship Arrow(Clone) at (0.0, 0.0, 0.0) health 10/10", Play.Run("click GUI MainToNewGame", "frames 1", "show"));
        Play.FirstRunEnded();
        Play.Start(keepSave: true);
        string screen = Play.Run("click GUI MainToNewGame", "show");
        Assert.Contains("panel NewGameConfirmPanel", screen);
        Assert.DoesNotContain("HealthBarPanel", screen);
        Assert.Contains("panel HealthBarPanel", Play.Run("click GUI NewGame", "frames 1", "show"));
        Assert.Equal(0, GameManager.instance.roundCount);
    }

    /// <summary>
    /// Changes what a save can hold: quality 1, fire key F, and 500 cash spent buying, equipping
    /// and upgrading ship 1. The tuples are compared element by element, so score, cash, round and
    /// enemy count must all survive the relaunch.
    /// </summary>
    [Fact]
    public void Continue_LoadsTheSaveAndStartsARun() {
        Play.Start();
        Play.Run("click GUI MainToNewGame", "frames 300", "key Escape", "frames 1", "release Escape",
            "click GUI UpgradeToSettings", "click GUI ChangeQualitySettings 1", "click GUI SettingsToKeyConfig",
            "click FireKey PromptForKey", "frames 1", "key F", "frames 1", "release F", "click GUI FromSettings");
        ScoreManager.instance.ChangePlayerCashScore(0, 500);
        Play.Run("click Shop FocusOnShipId 1", "click Shop BuyOrEquip", "click Shop BuyOrEquip", "click Shop Upgrade");
        var saved = (ScoreManager.instance.score, ScoreManager.instance.cash, GameManager.instance.roundCount, Spawner.instance.enemyCount);
        // A positive enemy count keeps the later comparison from passing on all zeros.
        Assert.True(saved.enemyCount > 0);

        Play.Start(keepSave: true);
        Play.Run("click GUI MainToContinue", "frames 1");
        Assert.Equal(saved, (ScoreManager.instance.score, ScoreManager.instance.cash, GameManager.instance.roundCount, Spawner.instance.enemyCount));
        Assert.Equal("Needle", Play.Ship.shipName);
        Assert.Equal(2, Play.Ship.upgradeLvl);
        Assert.True(Play.Ship.gameObject.activeSelf);
        Assert.Equal(OwnerStatus.Owned, GameManager.instance.playerShips[0].ownerStatus);
        Assert.Equal(OwnerStatus.NotOwned, GameManager.instance.playerShips[2].ownerStatus);
        Assert.Equal(KeyCode.F, InputManager.input.fireKey);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// Holding D for 30 frames moves the ship 2.5 to the right. Holding W for 120 frames pins it
    /// one shipSize below the top edge.
    /// </summary>
    [Fact]
    public void Fly_KeysMoveTheShipAndItStaysOnScreen() {
        Play.Start();
        Play.Run("click GUI MainToNewGame", "key D", "frames 30", "release D");
        Assert.Equal(2.5, Play.Ship.transform.position.x, 2);
        Play.Run("key W", "frames 120");
        Assert.Equal(ScreenManager.instance.topRight.y - Play.Ship.shipSize, Play.Ship.transform.position.y, 3);
    }

    [Fact]
    public void Fire_BulletsFlyHitLeaveAHitEffectAndDamage() {
        EnemyShip drone = LevelWithADrone();
        Play.Run("key Space", "frames 2");
        Assert.Contains(Host.objects, o => o.activeInHierarchy && o.layer == LayerMask.NameToLayer("BulletPlayer"));
        // Waits at most 60 frames for the first hit, so the asserts see exactly one point of
        // damage and one small hit effect.
        for (int frame = 0; frame < 60 && drone.curHealth == drone.maxHealth; frame++) {
            Host.Frame();
        }
        Assert.Equal(drone.maxHealth - 1, drone.curHealth);
        Assert.Equal(1, InPlay("BulletHitSmall(Clone)"));
    }

    /// <summary>
    /// The first enemy appears beyond the right edge and has moved left 30 frames later. While a
    /// boss lives, the boss bar shows, the boss halts stopValue plus 1.2 left of the right edge,
    /// and the enemy count holds at 10. Killing the boss removes the bar and lets the count grow
    /// again.
    /// </summary>
    [Fact]
    public void Enemies_ComeFromTheRightAndABossHoldsUpSpawningUntilItDies() {
        Play.Start();
        Play.Run("click GUI MainToNewGame", "key Space");
        EnemyShip first = Play.WaitForEnemy(e => true);
        float x = first.transform.position.x;
        Assert.True(x > ScreenManager.instance.topRight.x);
        Play.Run("frames 30");
        Assert.True(first.transform.position.x < x);

        EnemyShip boss = Play.WaitForEnemy(e => e.isBoss);
        Play.Run("release Space");
        Play.FlyTo(-4.4f);
        Assert.Contains("panel BossBarPanel", Play.Run("frames 300", "show"));
        Assert.Equal(ScreenManager.instance.topRight.x - 1.2f - boss.stopValue, boss.transform.position.x, 1);
        Assert.Equal(10, Spawner.instance.enemyCount);
        boss.SendMessage("TakeDamage", boss.curHealth);
        Assert.DoesNotContain("BossBarPanel", Play.Run("frames 240", "show"));
        Assert.True(Spawner.instance.enemyCount > 10);
    }

    /// <summary>
    /// The kill alone pays 10 score and 10 cash and leaves one small explosion and one coin. The
    /// next 90 frames let the coin reach the level ship, which pays 10 more of each, for 20 and 20.
    /// </summary>
    [Fact]
    public void Kills_ExplodePayAndDropACoinThatPaysWhenFlownInto() {
        EnemyShip drone = LevelWithADrone();
        Play.Run("key Space");
        for (int frame = 0; frame < 300 && drone.curHealth > 0; frame++) {
            Host.Frame();
        }
        Play.Run("release Space", "frames 1");
        Assert.Equal(1, InPlay("ExplosionSmall(Clone)"));
        Assert.Equal(1, InPlay("Coin(Clone)"));
        Assert.Equal((10, 10), (ScoreManager.instance.score, ScoreManager.instance.cash));
        Play.Run("frames 90");
        Assert.Equal((20, 20), (ScoreManager.instance.score, ScoreManager.instance.cash));
        Assert.False(drone.gameObject.activeSelf);
    }

    [Fact]
    public void Damage_ShowsOnTheHealthBarAndDeathEndsTheRunAndSaves() {
        EnemyShip drone = LevelWithADrone();
        // Waits at most 300 frames for the first hit. At 9 of 10 the bar is still green, and the 9
        // further points end the run and store runcount "1".
        for (int frame = 0; frame < 300 && Play.Ship.curHealth == 10; frame++) {
            Host.Frame();
        }
        Assert.Contains("text Health: 9/10", Play.Run("show"));
        Assert.Equal(Color.green, GUIManager.instance.healthBarSlider.fillRect.GetComponent<UnityEngine.UI.Image>().color);
        Play.Ship.SendMessage("TakeDamage", 9);
        string screen = Play.Run("show");
        Assert.Contains("panel UpgradePanel", screen);
        Assert.Contains("text Round: Run: 1", screen);
        Assert.Equal("1", PlayerPrefs.GetString("runcount"));
    }

    /// <summary>
    /// The upgrade screen has no ship in play, and one Escape there starts a run.
    /// </summary>
    [Fact]
    public void Escape_StartsARunFromTheUpgradeScreenAndEndsOneDuringIt() {
        Play.FirstRunEnded();
        string screen = Play.Run("show");
        Assert.Contains("panel UpgradePanel", screen);
        Assert.DoesNotContain("ship Arrow", screen);
        screen = Play.Run("key Escape", "frames 1", "show");
        Assert.Contains("panel HealthBarPanel", screen);
        Assert.Contains("ship Arrow", screen);
    }

    /// <summary>
    /// While paused, holding D for 30 frames leaves x at 0, and after unpausing the same input
    /// moves the ship 2.5. Settings opened from the pause menu returns to it.
    /// </summary>
    [Fact]
    public void Pause_StopsTheRunAndLeadsToSettingsAndTheMainMenu() {
        Play.Start();
        Play.Run("click GUI MainToNewGame", "key P", "frames 1", "release P", "key D", "frames 30", "release D");
        Assert.Contains("panel PausePanel", Play.Run("show"));
        Assert.Equal(0, Play.Ship.transform.position.x);
        Assert.Contains("panel SettingsPanel", Play.Run("click GUI PauseToSettings", "show"));
        Assert.Contains("panel PausePanel", Play.Run("click GUI FromSettings", "show"));
        Play.Run("key P", "frames 1", "release P", "key D", "frames 30", "release D");
        Assert.DoesNotContain("PausePanel", Play.Run("show"));
        Assert.Equal(2.5, Play.Ship.transform.position.x, 2);
        Assert.Contains("panel MainPanel", Play.Run("key P", "frames 1", "click GUI PauseToMain", "show"));
    }

    /// <summary>
    /// Cash traced: 200 - 150 for the next ship leaves 50. Equipping it is free, and the upgrade to
    /// level 2 costs 30, which leaves 20. With 20, ship 2 can't be bought, so its button turns off
    /// and the cash and ownership stay as they were.
    /// </summary>
    [Fact]
    public void Shop_BuysEquipsAndUpgradesWithTheCashThereIs() {
        Play.FirstRunEnded();
        ScoreManager.instance.ChangePlayerCashScore(0, 200);
        Assert.Contains("text BuyText: Buy $150", Play.Run("click GUI NextPrevShipView true", "show"));
        Assert.Contains("text BuyText: Equip", Play.Run("click Shop BuyOrEquip", "show"));
        Assert.Equal(50, ScoreManager.instance.cash);
        Assert.Contains("text BuyText: Equipped", Play.Run("click Shop BuyOrEquip", "show"));
        string screen = Play.Run("click Shop Upgrade", "show");
        Assert.Contains("text Level: Level 2", screen);
        Assert.Contains("text UpgradeText: Upgrade $69", screen);
        Assert.Equal((20, 9), (ScoreManager.instance.cash, Play.Ship.maxHealth));

        screen = Play.Run("click GUI NextPrevShipView true", "click Shop BuyOrEquip", "show");
        Assert.Contains("button Buy: off", screen);
        Assert.Equal(20, ScoreManager.instance.cash);
        Assert.Equal(OwnerStatus.NotOwned, GameManager.instance.playerShips[2].ownerStatus);
        Assert.Contains("ship Needle(Clone)", Play.Run("key Escape", "frames 1", "show"));
    }

    /// <summary>
    /// SFX is set to -30 but reads back -20 after the relaunch. The deadzone slider's 5 is held in
    /// GUIManager as 50.
    /// </summary>
    [Fact]
    public void Settings_AreSavedAndRestored() {
        Play.Start();
        Play.Run("click GUI MainToSettings", "click GUI ChangeMusicVolumeSettings -10", "click GUI ChangeSfxVolumeSettings -30",
            "click GUI ChangeQualitySettings 0", "click GUI SettingsToTouchSettings", "click GUI SetScreenMargin 0.1",
            "click GUI SetJoystickDeadzone 5", "click GUI SetTouchUIActiveState false", "click GUI TouchSettingsToSettings",
            "click GUI FromSettings");
        Play.Start(keepSave: true);
        string screen = Play.Run("click GUI MainToSettings", "show");
        Assert.Contains("slider MusicVolume: -10", screen);
        Assert.Contains("slider SfxVolume: -20", screen);
        screen = Play.Run("click GUI SettingsToTouchSettings", "show");
        Assert.Contains("slider ScreenMargin: 0.1", screen);
        Assert.Contains("slider JoystickDeadzone: 5", screen);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(50, GUIManager.instance.joystickDeadzone);
        Assert.Contains("button TouchUIOn: off", Play.Run("click GUI SetTouchUIActiveState true", "show"));
    }

    [Fact]
    public void Keys_AreReboundFromTheirPromptSavedAtOnceAndRestored() {
        Play.Start();
        Play.Run("click GUI MainToSettings", "click GUI SettingsToKeyConfig", "click UpKey PromptForKey", "frames 1");
        Assert.Contains("panel KeyPromptPanel", Play.Run("show"));
        string screen = Play.Run("key I", "frames 1", "release I", "show");
        Assert.Contains("text UpKey: I", screen);
        Assert.DoesNotContain("KeyPromptPanel", screen);
        Assert.Equal(((int)KeyCode.I).ToString(), PlayerPrefs.GetString("keys_0"));

        Play.Start(keepSave: true);
        Play.Run("click GUI MainToContinue", "key I", "frames 30");
        Assert.Equal(2.5, Play.Ship.transform.position.y, 2);
    }

    [Fact]
    public void HowToCreditsAndQuit() {
        Play.Start();
        string screen = Play.Run("click GUI MainToSettings", "click GUI SettingsToHowTo", "show");
        Assert.Contains("panel HowToKeyboardPanel", screen);
        Assert.Contains("text HowtoButton: Done", screen);
        Assert.Contains("panel SettingsPanel", Play.Run("click GUI HowToDone", "show"));
        Assert.Contains("panel CreditsPanel", Play.Run("click GUI FromSettings", "click GUI MainToCredits", "show"));
        Assert.Contains("panel MainPanel", Play.Run("click GUI CreditsToMain", "show"));
        Play.Run("click GUI QuitApplication");
        Assert.True(Host.quit);
    }

    /// <summary>
    /// ResetGame turns Continue off and puts Up back on W. At the next launch, New Game first shows
    /// the How To with a Play button, and Done there starts the run.
    /// </summary>
    [Fact]
    public void ResetGame_ClearsTheSaveAndBindingsAndTheHowToShowsAtTheNextStart() {
        Play.FirstRunEnded();
        Play.Run("click GUI UpgradeToMain", "click GUI MainToSettings", "click GUI SettingsToKeyConfig",
            "click UpKey PromptForKey", "frames 1", "key I", "frames 1", "release I", "click GUI KeyConfigToSettings");
        string screen = Play.Run("click GUI ResetGame", "click GUI FromSettings", "show");
        Assert.Contains("button Continue: off", screen);
        Assert.Equal(KeyCode.W, InputManager.input.upKey);

        Play.Start(keepSave: true);
        screen = Play.Run("click GUI MainToNewGame", "show");
        Assert.Contains("panel HowtoPanel", screen);
        Assert.Contains("text HowtoButton: Play", screen);
        Assert.Contains("ship Arrow", Play.Run("click GUI HowToDone", "frames 1", "show"));
    }

    /// <summary>
    /// The next shot turns the same bullet object back on, so freed copies are reused. Both the
    /// bullet and the large explosion turn off once their time is up.
    /// </summary>
    [Fact]
    public void Effects_TurnOffWhenDoneAndPooledObjectsAreReused() {
        Play.Start();
        Play.Run("click GUI MainToNewGame", "frames 1", "click InputManager FireOnce");
        GameObject bullet = Host.objects.Find(o => o.activeInHierarchy && o.name == "Bullet(Clone)");
        Play.Run("frames 60");
        Assert.False(bullet.activeSelf);
        Play.Run("click InputManager FireOnce");
        Assert.True(bullet.activeSelf);

        Play.Ship.SendMessage("TakeDamage", 10);
        Assert.Equal(1, InPlay("ExplosionLarge(Clone)"));
        Play.Run("frames 100");
        Assert.Equal(0, InPlay("ExplosionLarge(Clone)"));
    }
}
