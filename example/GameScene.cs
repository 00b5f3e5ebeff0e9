// The host's part: builds what the game's Unity scene would hold, in the order the scripts' Awake
// calls need (an Awake reads the instances of the ones before it). Art and sound are blank
// placeholders. The tests build the same scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class GameScene {
    /// <summary>
    /// The inactive root that Body, Effect and ShipPrefab put every prefab under.
    /// </summary>
    static GameObject prefabs;

    public static void Build(bool touch) {
        Host.touchSupported = touch;
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // An orthographic size of 5 makes the view ten world units tall, and ScreenManager's Awake
        // on the next line reads the corners through Camera.main, so the camera must exist first.
        camera.AddComponent<Camera>().orthographicSize = 5;
        new GameObject("ScreenManager").AddComponent<ScreenManager>();

        // Prefabs are plain objects under an inactive root, so only their copies run.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Add<AudioManager>("AudioManager", audio => {
            audio.shootClips = new[] { new AudioClip(), new AudioClip() };
            // Index 1 is the clip ExplosionLarge selects (7 - 6), and it is the only one given a
            // length.
            audio.explosionsClips = new[] { new AudioClip(), new AudioClip { length = 1 } };
            audio.purchaseClip = audio.upgradeClip = audio.pickupClip = audio.hitClip = audio.focusClip = audio.useClip = new AudioClip();
            // The audio prefab stays under the inactive root; each ship's Awake clones it three
            // times.
            audio.shipAudioPrefab = Child("ShipAudio", prefabs);
            audio.shipAudioPrefab.AddComponent<AudioSource>();
            audio.playerMixerGroup = new AudioMixerGroup { name = "Player" };
            audio.enemyMixerGroup = new AudioMixerGroup { name = "Enemy" };
            audio.explosionMixerGroup = new AudioMixerGroup { name = "Explosion" };
            audio.hitMixerGroup = new AudioMixerGroup { name = "Hit" };
        });
        new GameObject("SaveManager").AddComponent<SaveManager>();
        new GameObject("ScoreManager").AddComponent<ScoreManager>();
        new GameObject("InputManager").AddComponent<InputManager>();

        // Bullets and coins get trigger boxes; ship bodies made by ShipPrefab do not.
        GameObject bullet = Body("Bullet", 0.2f, true);
        Bullet bulletScript = bullet.AddComponent<Bullet>();
        bulletScript.speed = 20;
        bulletScript.trail = bullet.AddComponent<TrailRenderer>();
        GameObject coin = Body("Coin", 0.5f, true);
        coin.AddComponent<AudioSource>();
        coin.AddComponent<Pickup>();
        // The list must follow PoolType's order (Bullet, BulletHitSmall, Coin, ExplosionSmall,
        // ExplosionLarge) because PoolManager's Awake pairs the pooler at index i with the i-th
        // enum value, then fills each pooler with its count of inactive copies, such as 20
        // bullets.
        Add<PoolManager>("PoolManager", pool => pool.poolers = new List<Pooler> {
            Pool(bullet, 20), Pool(Effect("BulletHitSmall", 0.3f), 10), Pool(coin, 5),
            Pool(Effect("ExplosionSmall", 1), 5), Pool(Effect("ExplosionLarge", 1.5f), 2)
        });

        // The GUI is built before KeyConfiguration and the Shop because their setup places widgets
        // on panels created here.
        GUIManager gui = Add<GUIManager>("GUI", BuildGui);
        Add<KeyConfiguration>("KeyConfiguration", keys => {
            keys.keyPromptPanel = Ui("KeyPromptPanel", gui.keyConfigurationPanel, false);
            // Makes one prompt per Keys value, in the enum's order, each named after its key, such
            // as "FireKey".
            keys.prompts = Array.ConvertAll((Keys[])Enum.GetValues(typeof(Keys)), key => {
                KeyPromptElement prompt = Ui(key + "Key", gui.keyConfigurationPanel).AddComponent<KeyPromptElement>();
                prompt.buttonText = prompt.gameObject.AddComponent<Text>();
                return prompt;
            });
        });
        Add<ShopManager>("Shop", shop => BuildShop(shop, gui.upgradePanel));
        // The boss bar's slider sits two levels below its panel, which EnemyShip turns on and off.
        Slider bossBar = Bar("BossHealth", Ui("BossBar", Ui("BossBarPanel", gui.hudCanvas, false)), 0, 1);

        var managers = new GameObject("GameManager");
        // Stays inactive while both components are added and configured, so the Awakes of Spawner
        // and GameManager run only after every field below is set.
        managers.SetActive(false);
        Spawner spawner = managers.AddComponent<Spawner>();
        // Health, horizontal speed, vertical movement and size are the only things that differ
        // between enemy kinds.
        spawner.enemyPrefabs = new[] { Enemy("Drone", 3, 3, false, 0.5f).gameObject, Enemy("Weaver", 2, 2, true, 0.5f).gameObject };
        EnemyShip boss = Enemy("Mothership", 30, 1.5f, true, 1.5f);
        // The boss's own settings replace the common defaults that Enemy gives every enemy.
        boss.isBoss = boss.stopAdvancement = true;
        boss.stopValue = 2;
        boss.verticalLimit = 3;
        boss.healthBar = bossBar;
        boss.scoreReward = boss.cashReward = 100;
        boss.projectileDamage = 2;
        boss.fireRate = 0.8f;
        boss.explosionType = PoolType.ExplosionLarge;
        spawner.bossPrefab = boss.gameObject;
        GameManager game = managers.AddComponent<GameManager>();
        PlayerShip needle = Player("Needle", "Semi-automatic, hits hard.", 150, 8, 6, 0.2f);
        needle.semiAuto = true;
        needle.projectileDamage = 2;
        PlayerShip ghost = Player("Ghost", "Follows the mouse.", 300, 12, 5, 0.3f);
        ghost.controlWithMouse = true;
        GameObject[] ships = { Player("Arrow", "A steady all-rounder.", 0, 10, 5, 0.25f).gameObject, needle.gameObject, ghost.gameObject };
        // playerShipPrefabs is a private instance field and is set by reflection; its order
        // (Arrow, Needle, Ghost) lines up with the shop's three Ship buttons.
        typeof(GameManager).GetField("playerShipPrefabs", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, ships);
        managers.SetActive(true);

        // Edges that turn off what leaves the screen; the right one beyond where enemies come in.
        foreach (float x in new[] { ScreenManager.instance.bottomLeft.x - 6, ScreenManager.instance.topRight.x + 6 }) {
            var edge = new GameObject("Edge");
            edge.transform.position = new Vector3(x, 0, 0);
            Collider2D box = edge.AddComponent<Collider2D>();
            box.size = new Vector2(2, 100);
            box.isTrigger = true;
            edge.AddComponent<DestroyOnHit>();
        }
        // A side's bullets pass through its own ships.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BulletPlayer"), LayerMask.NameToLayer("Player"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BulletEnemy"), LayerMask.NameToLayer("Enemy"));
        // The first frame runs every Start, as before Unity shows the scene.
        Host.Frame();
    }

    static void BuildGui(GUIManager gui) {
        // Panels get a null parent and so sit at the root; every one except MainPanel starts
        // hidden, leaving the main menu as the first screen Show lists.
        gui.mainPanel = Ui("MainPanel", null);
        gui.continueButton = Btn("Continue", gui.mainPanel);
        gui.quitButton = Btn("Quit", gui.mainPanel).gameObject;
        gui.newGameConfirmPanel = Ui("NewGameConfirmPanel", null, false);
        gui.creditsPanel = Ui("CreditsPanel", null, false);
        gui.pausePanel = Ui("PausePanel", null, false);
        gui.upgradePanel = Ui("UpgradePanel", null, false);

        // The HUD starts hidden and holds the health bar, score, cash and round texts and the
        // touch controls.
        gui.hudCanvas = Ui("HudCanvas", null, false);
        gui.healthBarPanel = Ui("HealthBarPanel", gui.hudCanvas);
        gui.healthBarSlider = Bar("HealthBar", gui.healthBarPanel, 0, 1);
        gui.healthBarSlider.fillRect = Rect("HealthFill", gui.healthBarSlider.gameObject);
        gui.healthBarText = Label("Health", gui.healthBarPanel);
        gui.scoreText = Label("Score", gui.hudCanvas);
        gui.cashText = Label("Cash", gui.hudCanvas);
        gui.roundText = Label("Round", gui.hudCanvas);
        gui.roundText.gameObject.SetActive(false);
        gui.touchControlsPanel = Ui("TouchControlsPanel", gui.hudCanvas, false);
        gui.joystickBaseImage = Rect("JoystickBase", gui.touchControlsPanel);
        gui.joystickBaseImage.gameObject.AddComponent<IgnoreMouseClick>();
        gui.joystickHandleImage = Rect("JoystickHandle", gui.touchControlsPanel);
        gui.joystickHandleImage.gameObject.AddComponent<IgnoreRaycast>();
        gui.shootButtonImage = Rect("ShootButton", gui.touchControlsPanel);
        gui.shootButtonImage.gameObject.AddComponent<DisableFiring>();

        // The chained assignment keeps a short local for the panel that the following widgets are
        // placed on.
        GameObject settings = gui.settingsPanel = Ui("SettingsPanel", null, false);
        GameObject touch = gui.touchSettingsPanel = Ui("TouchSettingsPanel", null, false);
        gui.volumeText = Label("Volume", settings, "Volume");
        gui.qualityText = Label("Quality", settings, "Quality");
        gui.qualityButtons = new[] { Btn("QualityLow", settings), Btn("QualityMedium", settings), Btn("QualityHigh", settings) };
        gui.keyConfigurationPanelButton = Btn("KeysButton", settings).gameObject;
        gui.touchSettingsButtonObj = Btn("TouchSettingsButton", settings).gameObject;
        gui.resetGameButton = Btn("ResetGame", settings).gameObject;
        // Order matters: the two volume sliders run from -20 to 20 on the settings panel; the
        // margin runs from 0 to 0.5 and the deadzone from 0 to 10 on the touch settings panel.
        gui.settingSliders = new[] {
            Bar("MusicVolume", settings, -20, 20), Bar("SfxVolume", settings, -20, 20),
            Bar("ScreenMargin", touch, 0, 0.5f), Bar("JoystickDeadzone", touch, 0, 10)
        };
        gui.touchSettingsTexts = new[] { Label("MarginText", touch), Label("DeadzoneText", touch) };
        gui.uiTouchActiveButtons = new[] { Btn("TouchUIOn", touch), Btn("TouchUIOff", touch) };
        // Created here so it exists before KeyConfiguration's setup in Build puts its prompts on
        // it.
        gui.keyConfigurationPanel = Ui("KeyConfigurationPanel", null, false);

        gui.howtoPanel = Ui("HowtoPanel", null, false);
        gui.howToKeyboardPanel = Ui("HowToKeyboardPanel", gui.howtoPanel);
        gui.howToTouchPanel = Ui("HowToTouchPanel", gui.howtoPanel);
        gui.howtoFinalButtonText = Label("HowtoButton", gui.howtoPanel);
    }

    static void BuildShop(ShopManager shop, GameObject panel) {
        shop.source = shop.gameObject.AddComponent<AudioSource>();
        // Three buttons, one for each player ship that Build makes.
        shop.shipButtons = new ShipButton[3];
        for (int i = 0; i < shop.shipButtons.Length; i++) {
            shop.shipButtons[i] = new ShipButton { button = Btn("Ship" + i, panel) };
        }
        shop.shipNameText = Label("ShipName", panel);
        shop.shipDescText = Label("ShipDesc", panel);
        shop.shipImage = Ui("ShipImage", panel).AddComponent<Image>();
        shop.levelText = Label("Level", panel);
        shop.statsText = Label("Stats", panel);
        shop.buyButton = Btn("Buy", panel);
        // The buy and upgrade labels are children of their buttons, so they share their button's
        // active state.
        shop.buyButtonText = Label("BuyText", shop.buyButton.gameObject);
        shop.upgradeButton = Btn("Upgrade", panel);
        shop.upgradeButtonText = Label("UpgradeText", shop.upgradeButton.gameObject);
    }

    /// <summary>A component on a new object, its fields set before its Awake runs.</summary>
    static T Add<T>(string name, Action<T> set) where T : Component, new() {
        var obj = new GameObject(name);
        // Unity runs Awake from AddComponent only on an active object; on an inactive one it waits
        // for SetActive(true), which comes after set has filled the fields.
        obj.SetActive(false);
        T component = obj.AddComponent<T>();
        set(component);
        obj.SetActive(true);
        return component;
    }

    static GameObject Child(string name, GameObject parent) {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    static GameObject Body(string name, float size, bool trigger) {
        GameObject obj = Child(name, prefabs);
        Collider2D box = obj.AddComponent<Collider2D>();
        // A square box whose side equals size, such as 0.2 for bullets.
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite();
        return obj;
    }

    static GameObject Effect(string name, float duration) {
        GameObject obj = Child(name, prefabs);
        obj.AddComponent<ParticleSystem>().duration = duration;
        // Show counts objects with AutoDestruct as hit effects or explosions.
        obj.AddComponent<AutoDestruct>();
        return obj;
    }

    static Pooler Pool(GameObject obj, int amount) {
        return new Pooler(obj, amount, true, new List<GameObject>());
    }

    static T ShipPrefab<T>(string name, string side, float size) where T : Ship, new() {
        // The box is twice shipSize on a side: 1 by 1 for 0.5, and 3 by 3 for the Mothership's
        // 1.5. Spawner keeps a ship's centre shipSize inside the screen.
        GameObject obj = Body(name, size * 2, false);
        obj.tag = side;
        // The layer has the same name as the tag, which the IgnoreLayerCollision calls in Build
        // depend on.
        obj.layer = LayerMask.NameToLayer(side);
        T ship = obj.AddComponent<T>();
        ship.shipSize = size;
        return ship;
    }

    /// <summary>
    /// Arguments after the name are price, maximum health, one speed for both axes, and the delay
    /// between shots in seconds.
    /// </summary>
    static PlayerShip Player(string name, string description, int price, int health, float speed, float fireRate) {
        PlayerShip ship = ShipPrefab<PlayerShip>(name, Tags.player, 0.5f);
        ship.shipName = name;
        ship.shipDesc = description;
        ship.price = price;
        ship.maxHealth = health;
        ship.horizontalSpeed = ship.verticalSpeed = speed;
        ship.fireRate = fireRate;
        // At the last level speed has gained 7.2.
        ship.speedRate = 0.2f;
        ship.damageRate = 0.5f;
        ship.explosionType = PoolType.ExplosionLarge;
        return ship;
    }

    static EnemyShip Enemy(string name, int health, float speed, bool verticalMove, float size) {
        EnemyShip ship = ShipPrefab<EnemyShip>(name, Tags.enemy, size);
        ship.maxHealth = health;
        ship.horizontalSpeed = speed;
        // All enemies share a vertical speed of 1.5 and a 1.5-second delay between shots.
        ship.verticalSpeed = 1.5f;
        ship.verticalMove = verticalMove;
        ship.fireRate = 1.5f;
        return ship;
    }

    static GameObject Ui(string name, GameObject parent, bool active = true) {
        var obj = new GameObject(name, typeof(RectTransform));
        // A null parent leaves the object at the scene root.
        if (parent) {
            obj.transform.SetParent(parent.transform);
        }
        // Activity is set after parenting, so a false value hides the object and all its children.
        obj.SetActive(active);
        return obj;
    }

    static RectTransform Rect(string name, GameObject parent) {
        GameObject obj = Ui(name, parent);
        obj.AddComponent<Image>();
        // The object was created with a RectTransform, so the cast matches the transform it
        // already has.
        return (RectTransform)obj.transform;
    }

    static Text Label(string name, GameObject parent, string text = "") {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, GameObject parent) {
        return Ui(name, parent).AddComponent<Button>();
    }

    static Slider Bar(string name, GameObject parent, float min, float max) {
        Slider slider = Ui(name, parent).AddComponent<Slider>();
        slider.minValue = min;
        // The range is set here; each slider keeps its default value inside it.
        slider.maxValue = max;
        return slider;
    }
}
