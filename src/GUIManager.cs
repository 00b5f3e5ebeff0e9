/*
 * Runs the menus and the HUD. Each transition method shows one panel, hides the others and calls
 * GameManager, SaveManager or ShopManager to start, end, pause or save a run. It also places the
 * on-screen joystick and shoot button from a margin based on screen height and keeps the joystick
 * handle within a fixed radius. It colours the health bar by fraction, formats score and cash, and
 * applies volume, quality and touch settings. Settings can be opened from the main, pause or
 * upgrade panel, and prevSettingsPanel records which one FromSettings goes back to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GUIManager : MonoBehaviour {
    public static GUIManager instance = null;
    public RectTransform joystickBaseImage;
    public RectTransform joystickHandleImage;
    public RectTransform shootButtonImage;

    public bool showTouchUI;
    public bool showHowToOnStartup = true;
    public AudioMixer masterMixer;
    public GameObject mainPanel;
    public GameObject creditsPanel;
    public GameObject pausePanel;
    public GameObject upgradePanel;
    public GameObject hudCanvas;
    public GameObject healthBarPanel;
    public GameObject settingsPanel;
    public GameObject howtoPanel;
    public GameObject touchControlsPanel;
    public GameObject newGameConfirmPanel;
    public GameObject keyConfigurationPanelButton;
    public GameObject resetGameButton;
    public GameObject howToKeyboardPanel;
    public GameObject howToTouchPanel;
    public GameObject touchSettingsPanel;
    public GameObject touchSettingsButtonObj;
    public GameObject keyConfigurationPanel;
    public Button[] qualityButtons;
    public Slider[] settingSliders;
    public Text[] touchSettingsTexts;
    public Button[] uiTouchActiveButtons;

    public Text howtoFinalButtonText;
    public Button continueButton;
    public Slider healthBarSlider;
    public Text healthBarText;
    private Image healthBarFillImage;
    /// <summary>
    /// Largest distance, in pixels, that the handle may sit from the base; SetTouchControlsPosition
    /// clamps to it.
    /// </summary>
    public float joystickRange = 80;
    public float anchorScreenMargin = 0.2f;
    /// <summary>
    /// Holds ten times the slider value; SetJoystickDeadzone does the scaling.
    /// </summary>
    public float joystickDeadzone = 10;
    public Text scoreText;
    public Text cashText;
    public Text roundText;
    public Text volumeText;
    public Text qualityText;
    public GameObject quitButton;
    /// <summary>
    /// Indexed 0 to 2 by UpdateHealthBar for the top, middle and bottom thirds of health.
    /// </summary>
    public Color[] healthBarColors = new Color[] { Color.green, Color.yellow, Color.red };
    [HideInInspector]
    public GameObject prevSettingsPanel;
    /// <summary>
    /// Screen.height times anchorScreenMargin, worked out in SetScreenMargin. For example, 1080 ×
    /// 0.2 gives 216 pixels in from each bottom corner.
    /// </summary>
    public float marginInPixels;

    void Update() {
        // A single touch seen at runtime marks the device as touch capable, and IsTouchPlatform
        // reports that from then on.
        if (Input.touchCount > 0 && !GameManager.instance.touchSupported) {
            GameManager.instance.touchSupported = true;
        }
    }

    void Awake() {
        instance = this;
        // Whatever mixer was set in the Inspector is replaced by the one loaded from Resources.
        masterMixer = Resources.Load("Mastermixer") as AudioMixer;
        
        // The fill image is cached here so UpdateHealthBar can recolour it.
        healthBarFillImage = healthBarSlider.fillRect.GetComponent<Image>();

        quitButton.SetActive(true);

        UpdateContinueButton();

        // Centres the handle on the base and hides the touch controls until a run starts.
        SetTouchControlsPosition(GetOriginJoystickPosition());
        SetTouchControlActive(false);
    }

    void Start() {
        // These defaults run in Start rather than Awake because SetScreenMargin uses the equipped
        // ship, which GameManager picks in its own Awake.
        ChangeQualitySettings(2);
        SetScreenMargin(0.2f);
        SetJoystickDeadzone(2);
        UpdateShowHowTo();

        // On touch devices the keyboard help and key binding button are hidden and the touch help
        // and touch settings are shown; elsewhere the reverse.
        bool hasTouch = GameManager.instance.IsTouchPlatform();
        keyConfigurationPanelButton.SetActive(!hasTouch);
        howToKeyboardPanel.SetActive(!hasTouch);
        howToTouchPanel.SetActive(hasTouch);
        touchSettingsButtonObj.SetActive(hasTouch);

        SetTouchUIActiveState(hasTouch);
        SetTouchControlActive(false);
    }

    public void SetTouchControlsPosition(Vector3 cur) {
        // The base and shoot button are pinned marginInPixels in from the bottom-left and
        // bottom-right corners on every call.
        joystickBaseImage.position = new Vector2(marginInPixels, marginInPixels);
        shootButtonImage.position = new Vector2(Screen.width - marginInPixels, marginInPixels);
        Vector3 origin = GetOriginJoystickPosition();
        float sqrDist = (cur - origin).sqrMagnitude;
        float sqrRange = joystickRange * joystickRange;

        // Positions within range are used as they are; others are pulled back onto the circle. For
        // example, with a range of 80, an origin of (100,100) and a touch at (200,100), the
        // squared distance 10000 is at least 6400, so the handle goes to (180,100).
        cur = sqrDist < sqrRange ? cur : origin + (cur - origin).normalized * joystickRange;

        joystickHandleImage.position = cur;
    }

    public Vector3 GetOriginJoystickPosition() {
        return joystickBaseImage.position;
    }

    public void SetTouchControlActive(bool active) {
        // Recentres the handle each time. The controls show only when both active and showTouchUI
        // are true.
        SetTouchControlsPosition(GetOriginJoystickPosition());
        joystickBaseImage.gameObject.SetActive(active && showTouchUI);
        joystickHandleImage.gameObject.SetActive(active && showTouchUI);
        shootButtonImage.gameObject.SetActive(active && showTouchUI);
    }

    public void UpdateHealthBar(int curVal, int maxVal) {
        // The cast avoids integer division. For example, 50/100 gives 0.5, which is yellow (index
        // 1), and 70/100 gives 0.7, which is green (index 0).
        float pctVal = (float)curVal / maxVal;
        int colorId = 0;

        if (pctVal >= 0.66f) {
            colorId = 0;
        } else if (pctVal < 0.66f && pctVal >= 0.33f) {
            colorId = 1;
        } else {
            colorId = 2;
        }

        healthBarFillImage.color = healthBarColors[colorId];
        healthBarSlider.maxValue = maxVal;
        healthBarSlider.value = curVal;
        healthBarText.text = string.Format("{0}/{1}", curVal, maxVal);
    }

    public void UpdateScores() {
        // Pads the score with zeros to ten digits and adds a smaller PTS tag through rich text, so
        // 1234 shows as 0000001234.
        string ptSymbol = "<size=7>PTS</size>";
        scoreText.text = string.Format("{0:0000000000}{1}", ScoreManager.instance.score, ptSymbol);
    }

    public void UpdateCash() {
        // Uses the same ten-digit zero padding, with a dollar sign in front.
        cashText.text = string.Format("${0:0000000000}", ScoreManager.instance.cash);
    }

    public void MainToContinue() {
        // The first continue shows the how-to; ContinueToHowTo clears the flag, so later continues
        // skip it.
        if (showHowToOnStartup) {
            ContinueToHowTo();
        } else {
            ContinueGame();
        }
    }

    public void ContinueToHowTo() {
        howtoPanel.SetActive(true);
        mainPanel.SetActive(false);
        // The button label is the state HowToDone reads: "Play" starts the run, while "Done" (set
        // by SettingsToHowTo) goes back to settings.
        howtoFinalButtonText.text = "Play";
        showHowToOnStartup = false;
    }

    public void HowToDone() {
        if (howtoFinalButtonText.text.Equals("Play")) {
            ContinueGame();
        } else {
            settingsPanel.SetActive(true);
            howtoPanel.SetActive(false);
        }
    }

    public void ContinueGame() {
        SetTouchControlActive(true);
        hudCanvas.SetActive(true);
        ToggleHUDTouchControls(true);
        mainPanel.SetActive(false);
        howtoPanel.SetActive(false);

        // Loads the save before the run starts, then stores the how-to flag, which ContinueToHowTo
        // may have just cleared.
        SaveManager.instance.Load();
        GameManager.instance.StartGame();
        SaveManager.instance.SaveShowHowTo(showHowToOnStartup);
    }

    public void MainToNewGame() {
        // Asks for confirmation only when there is a save to lose.
        if (SaveManager.instance.HasPlayedBefore()) {
            newGameConfirmPanel.SetActive(true);
        } else {
            NewGame();
        }
    }

    public void NewGame() {
        newGameConfirmPanel.SetActive(false);
        // Clears the save and then follows the normal continue path, which includes the how-to if
        // the flag is still set.
        SaveManager.instance.Clear();
        MainToContinue();
    }

    /// <summary>
    /// Reached through GameManager.EndGame. It counts a new run, refreshes the shop focus and
    /// saves.
    /// </summary>
    public void PlayingToUpgrade() {
        upgradePanel.SetActive(true);
        roundText.gameObject.SetActive(true);
        SetTouchControlActive(false);
        healthBarPanel.SetActive(false);
        ToggleHUDTouchControls(false);
        GameManager.instance.IncreaseRoundCount();
        ShopManager.instance.UpdateFocused();
        SaveManager.instance.Save();
    }

    public void UpgradeToPlaying() {
        SetTouchControlActive(true);
        healthBarPanel.SetActive(true);
        ToggleHUDTouchControls(true);
        upgradePanel.SetActive(false);
        roundText.gameObject.SetActive(false);

        // Clears the flag for the moment so MainToContinue goes straight to ContinueGame, then
        // puts back the user's setting.
        bool oldHowTo = showHowToOnStartup;
        showHowToOnStartup = false;
        MainToContinue();
        showHowToOnStartup = oldHowTo;
    }

    public void UpgradeToMain() {
        mainPanel.SetActive(true);
        healthBarPanel.SetActive(true);
        upgradePanel.SetActive(false);
        hudCanvas.SetActive(false);
        roundText.gameObject.SetActive(false);
        UpdateContinueButton();
    }

    public void PlayingToPause() {
        pausePanel.SetActive(true);
        GameManager.instance.PauseGame();
    }

    public void PauseToPlaying() {
        pausePanel.SetActive(false);
        howtoPanel.SetActive(false);
        keyConfigurationPanel.SetActive(false);
        touchSettingsPanel.SetActive(false);

        GameManager.instance.UnPauseGame();
    }

    /// <summary>
    /// Unpauses before EndGame so time runs again. EndGame opens the upgrade panel through
    /// PlayingToUpgrade, and UpgradeToMain then swaps it for the main panel.
    /// </summary>
    public void PauseToMain() {
        pausePanel.SetActive(false);
        GameManager.instance.UnPauseGame();
        GameManager.instance.EndGame();
        UpgradeToMain();
        UpdateContinueButton();
    }

    public void UpgradeToSettings() {
        settingsPanel.SetActive(true);
        upgradePanel.SetActive(false);
        resetGameButton.SetActive(false);

        // Remembered so FromSettings returns here; the reset button is hidden when settings are
        // opened mid-game.
        prevSettingsPanel = upgradePanel;
    }

    public void MainToSettings() {
        settingsPanel.SetActive(true);
        resetGameButton.SetActive(true);
        mainPanel.SetActive(false);
        SaveManager.instance.Load();

        prevSettingsPanel = mainPanel;
    }

    public void PauseToSettings() {
        pausePanel.SetActive(false);
        settingsPanel.SetActive(true);
        pausePanel.SetActive(false);
        resetGameButton.SetActive(false);

        prevSettingsPanel = pausePanel;
    }

    public void FromSettings() {
        // Assumes one of the ToSettings methods ran first and set prevSettingsPanel. Closing
        // settings always saves, then re-reads the continue and how-to state from the save.
        prevSettingsPanel.SetActive(true);
        settingsPanel.SetActive(false);
        SaveManager.instance.Save();
        prevSettingsPanel = null;
        UpdateContinueButton();
        UpdateShowHowTo();
    }

    public void SettingsToHowTo() {
        howtoPanel.SetActive(true);
        settingsPanel.SetActive(false);
        howtoFinalButtonText.text = "Done";
    }

    public void SettingsToTouchSettings() {
        touchSettingsPanel.SetActive(true);
        settingsPanel.SetActive(false);
    }

    public void TouchSettingsToSettings() {
        settingsPanel.SetActive(true);
        touchSettingsPanel.SetActive(false);
    }

    public void SettingsToKeyConfig() {
        keyConfigurationPanel.SetActive(true);
        settingsPanel.SetActive(false);
    }

    public void KeyConfigToSettings() {
        settingsPanel.SetActive(true);
        keyConfigurationPanel.SetActive(false);
    }

    public void MainToCredits() {
        creditsPanel.SetActive(true);
        mainPanel.SetActive(false);
    }

    public void CreditsToMain() {
        mainPanel.SetActive(true);
        creditsPanel.SetActive(false);
    }

    public void ResetGame() {
        // Wipes every saved value, then has the screen manager refresh.
        SaveManager.instance.FullClear();
        ScreenManager.instance.UpdateScreen();
    }

    public void NextPrevShipView(bool right) {
        Utils.PlayAudio(ShopManager.instance.source, AudioManager.instance.focusClip, 1, 0.2f);
        int curId = ShopManager.instance.currentShipId;
        // Moves the focused id one step through the player ship list with
        // Utils.IncrementDecrement, then focuses the ship and the shop button at that same index.
        curId = Utils.IncrementDecrement(curId, 0, GameManager.instance.playerShips.Count, right);
        ShopManager.instance.FocusOnShip(GameManager.instance.playerShips[curId], ShopManager.instance.shipButtons[curId].button);
    }

    public void ChangeMusicVolumeSettings(float val) {
        // Values below -19 are replaced with -100000 before they reach both the mixer and the
        // slider.
        if (val < -19) {
            val = -100000;
        }

        masterMixer.SetFloat("MusicVolume", val);
        settingSliders[0].value = val;
    }

    public void ChangeSfxVolumeSettings(float val) {
        if (val < -19) {
            val = -100000;
        }

        masterMixer.SetFloat("SfxVolume", val);
        settingSliders[1].value = val;
    }

    public void ChangeQualitySettings(int id) {
        for (int i = 0; i < qualityButtons.Length; i++) {
            // Only the button for the current level is disabled; all the others can be clicked.
            qualityButtons[i].interactable = i != id;
        }

        QualitySettings.SetQualityLevel(id);
    }

    public void QuitApplication() {
        Application.Quit();
    }

    public void UpdateRoundNumber() {
        roundText.text = "Run: " + GameManager.instance.roundCount;
    }

    private void UpdateContinueButton() {
        continueButton.interactable = SaveManager.instance.HasPlayedBefore();
    }

    private void UpdateShowHowTo() {
        showHowToOnStartup = SaveManager.instance.GetShowHowToSave();
    }

    public void SetScreenMargin(float margin) {
        anchorScreenMargin = margin;
        // The custom format multiplies by 100 and puts the percent sign where it is written, so
        // 0.2 reads "%20".
        touchSettingsTexts[0].text = string.Format("UI screen margin - {0:%#0}", margin);
        settingSliders[2].value = margin;

        // The base and handle are anchored to the bottom-left corner and the shoot button to the
        // bottom-right, to match the positions set in SetTouchControlsPosition.
        Utils.SetAnchors(joystickBaseImage, 0, 0, 0, 0);
        Utils.SetAnchors(joystickHandleImage, 0, 0, 0, 0);
        Utils.SetAnchors(shootButtonImage, 1, 0, 1, 0);
        marginInPixels = Screen.height * anchorScreenMargin;
        SetTouchControlsPosition(Vector3.zero);
        // Needs an equipped ship. Read after the base has moved.
        GameManager.instance.currentPlayerShip.InitializeTouchPositions();
    }

    public void SetJoystickDeadzone(float deadzone) {
        // A slider value of 2 gives 20.
        joystickDeadzone = deadzone * 10;
        touchSettingsTexts[1].text = string.Format("Joystick deadzone - {0}", deadzone);
        settingSliders[3].value = deadzone;
    }

    public void SetTouchUIActiveState(bool active) {
        // The button for the current state is disabled and the other one can be clicked.
        showTouchUI = active;
        uiTouchActiveButtons[0].interactable = !active;
        uiTouchActiveButtons[1].interactable = active;
    }

    private void ToggleHUDTouchControls(bool active) {
        // The touch HUD panel appears only on touch platforms, even when active is true.
        touchControlsPanel.SetActive(active && GameManager.instance.IsTouchPlatform());
    }
}
