/*
 * Checks single rules the jobs depend on, mostly by reading the game's singletons after a short
 * setup through Play. FlyShip is the shared setup for ship-specific rules: it ends a first run,
 * grants 300 cash, buys and equips the chosen ship, and starts the next run in it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and branches the jobs rest on.</summary>
public class RuleTests {
    /// <summary>A second ship bought on the upgrade screen, equipped and flown in the next run.</summary>
    static void FlyShip(int shipId) {
        Play.FirstRunEnded();
        ScoreManager.instance.ChangePlayerCashScore(0, 300);
        Play.Run("click Shop FocusOnShipId " + shipId, "click Shop BuyOrEquip", "click Shop BuyOrEquip", "key Escape", "frames 1", "release Escape");
    }

    static int BulletsInPlay() {
        // Counts any active object that has a Bullet component, whatever its name.
        return Host.objects.FindAll(o => o.activeInHierarchy && o.GetComponent<Bullet>()).Count;
    }

    [Fact]
    public void Fly_AMouseShipFollowsTheMouse() {
        // After 60 frames, ship 2 is within 0.1 of the world point under pixel (1440, 810).
        FlyShip(2);
        Play.Run("mouse 1440 810", "frames 60");
        Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(1440, 810, 0));
        Assert.Equal(target.x, Play.Ship.transform.position.x, 1);
        Assert.Equal(target.y, Play.Ship.transform.position.y, 1);
    }

    [Fact]
    public void Fly_TheTouchJoystickMovesOnlyPastItsDeadzone() {
        // The joystick's origin is at (marginInPixels, marginInPixels). A 10-pixel push stays
        // inside the deadzone, while 100 pixels up moves the ship 2.5. After the margin changes,
        // the origin is read again.
        Play.Start(touch: true);
        float origin = GUIManager.instance.marginInPixels;
        Play.Run("click GUI MainToNewGame", $"touch Moved {origin + 10} {origin}", "frames 30");
        Assert.Equal(0, Play.Ship.transform.position.x);
        Play.Run($"touch Moved {origin} {origin + 100}", "frames 30");
        Assert.Equal(2.5, Play.Ship.transform.position.y, 2);
        Play.Run("click GUI PlayingToPause", "click GUI SetScreenMargin 0.3", "click GUI PauseToPlaying");
        origin = GUIManager.instance.marginInPixels;
        Play.Run($"touch Moved {origin + 10} {origin}", "frames 30");
        Assert.Equal(0, Play.Ship.transform.position.x);
    }

    [Fact]
    public void Fire_ASemiAutomaticShipFiresOncePerPress() {
        // Holding Space fires once, and a second bullet needs a release and a new press.
        FlyShip(1);
        Play.Run("key Space", "frames 30");
        Assert.Equal(1, BulletsInPlay());
        Play.Run("release Space", "key Space", "frames 1");
        Assert.Equal(2, BulletsInPlay());
    }

    [Fact]
    public void Upgrades_RaiseThePriceByLevelAndStopEachStatAtItsCap() {
        // Upgrade prices rise from 69 to 147. Thirty more clicks pass the cap, which holds fire
        // rate at 0.14 and speed at 5 + 0.2 × 36 = 12.2.
        Play.FirstRunEnded();
        ScoreManager.instance.ChangePlayerCashScore(0, 1000000);
        PlayerShip ship = Play.Ship;
        Play.Run("click Shop Upgrade");
        Assert.Equal(69, ship.upgradePrice);
        Play.Run("click Shop Upgrade");
        Assert.Equal(147, ship.upgradePrice);
        for (int i = 0; i < 30; i++) {
            Play.Run("click Shop Upgrade");
        }
        Assert.Equal(ship.maxUpgradeLvl, ship.upgradeLvl);
        Assert.Equal(0.14, ship.fireRate, 3);
        Assert.Equal(5 + 0.2 * 36, ship.horizontalSpeed, 3);
        Assert.Contains("text UpgradeText: Max level", Play.Run("show"));
    }

    [Fact]
    public void HealthBar_ColourFollowsTheShareOfHealthLeft() {
        // The colour turns yellow somewhere between 7 and 4 tenths of health, and red between 4
        // and 3 tenths.
        Play.Start();
        Image fill = GUIManager.instance.healthBarSlider.fillRect.GetComponent<Image>();
        GUIManager.instance.UpdateHealthBar(7, 10);
        Assert.Equal(Color.green, fill.color);
        GUIManager.instance.UpdateHealthBar(4, 10);
        Assert.Equal(Color.yellow, fill.color);
        GUIManager.instance.UpdateHealthBar(3, 10);
        Assert.Equal(Color.red, fill.color);
    }

    [Fact]
    public void Pools_ReuseFreeCopiesAndGrowOnlyWhenAllowed() {
        // poolers[2] is taken as the coin pool. The freed coin comes back first. After that,
        // pooledAmount requests with none freed leave pooledAmount + 1 copies, and with willGrow
        // off a request returns null.
        Play.Start();
        Pooler coins = PoolManager.current.poolers[2];
        GameObject first = PoolManager.current.GetPooledObject(PoolType.Coin, Vector3.zero);
        first.SetActive(false);
        Assert.Same(first, PoolManager.current.GetPooledObject(PoolType.Coin, Vector3.zero));
        for (int i = 1; i <= coins.pooledAmount; i++) {
            PoolManager.current.GetPooledObject(PoolType.Coin, Vector3.zero);
        }
        Assert.Equal(coins.pooledAmount + 1, coins.pooledObjects.Count);
        coins.willGrow = false;
        Assert.Null(PoolManager.current.GetPooledObject(PoolType.Coin, Vector3.zero));
    }

    [Fact]
    public void ShipView_WrapsRoundAtBothEnds() {
        // Ship ids wrap both ways: previous from 0 gives 2, and next from 2 gives 0.
        Play.Start();
        Play.Run("click GUI NextPrevShipView false");
        Assert.Equal(2, ShopManager.instance.currentShipId);
        Play.Run("click GUI NextPrevShipView true");
        Assert.Equal(0, ShopManager.instance.currentShipId);
    }

    [Fact]
    public void KeyPrompt_EscapeCancelsAndKeepsTheBinding() {
        Play.Start();
        Play.Run("click GUI MainToSettings", "click GUI SettingsToKeyConfig", "click DownKey PromptForKey", "frames 1");
        string screen = Play.Run("key Escape", "frames 1", "release Escape", "show");
        Assert.DoesNotContain("KeyPromptPanel", screen);
        Assert.Contains("text DownKey: S", screen);
        Assert.Equal(KeyCode.S, InputManager.input.downKey);
    }

    [Fact]
    public void BossBar_LeavesWithTheBossWhenTheRunEnds() {
        Play.Start();
        Play.Run("click GUI MainToNewGame", "key Space");
        Play.WaitForEnemy(e => e.isBoss);
        Assert.Contains("panel BossBarPanel", Play.Run("show"));
        Assert.DoesNotContain("BossBarPanel", Play.Run("release Space", "key Escape", "frames 1", "release Escape", "show"));
        Assert.DoesNotContain("BossBarPanel", Play.Run("key Escape", "frames 1", "show"));
    }
}
