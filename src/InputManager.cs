/*
 * Maps the game's actions (the Keys values) to KeyCodes that can be rebound, and exposes them
 * through a static instance. Each frame, Escape leaves the upgrade screen or ends a run in
 * progress, and Pause toggles pausing while a run is on screen. GetKey, GetKeyDown, GetKeyCode and
 * ConfigureNewKey switch over the same seven actions, and KeyConfiguration reads and changes
 * bindings through them. The touch methods pass on to the equipped ship or the GUI and do nothing
 * while paused.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
    public static InputManager input;
    public KeyCode upKey = KeyCode.W;
    public KeyCode downKey = KeyCode.S;
    public KeyCode leftKey = KeyCode.A;
    public KeyCode rightKey = KeyCode.D;
    public KeyCode fireKey = KeyCode.Space;
    public KeyCode escapeKey = KeyCode.Escape;
    public KeyCode pauseKey = KeyCode.P;

    void Awake() {
        input = this;
    }

    void Update() {
        // Escape is ignored while paused, so it cannot end a run from the pause menu.
        if (GetKeyDown(Keys.Escape) && !GameManager.instance.paused) {
            // The upgrade panel is checked first. healthBarPanel is shown only during a run,
            // because PlayingToUpgrade hides it and UpgradeToPlaying shows it.
            if (GUIManager.instance.upgradePanel.activeInHierarchy) {
                GUIManager.instance.UpgradeToPlaying();
            } else if (GUIManager.instance.healthBarPanel.activeInHierarchy) {
                GameManager.instance.EndGame();
            }
        }

        // The key prompt check stops pressing Pause during rebinding from also toggling the pause
        // state.
        if (GetKeyDown(Keys.Pause) && GUIManager.instance.healthBarPanel.activeInHierarchy && !KeyConfiguration.instance.keyPromptPanel.activeInHierarchy) {
            if (GameManager.instance.paused) {
                // If settings were opened from pause, FromSettings saves and brings back the pause
                // panel first, then PauseToPlaying hides it and unpauses.
                if (GUIManager.instance.prevSettingsPanel) {
                    GUIManager.instance.FromSettings();
                }
                GUIManager.instance.PauseToPlaying();
            } else {
                GUIManager.instance.PlayingToPause();
            }
        }
    }

    /// <summary>
    /// Returns false for any value outside the seven actions.
    /// </summary>
    public bool GetKey(Keys key) {
        switch (key) {
            case Keys.Up:
                return Input.GetKey(upKey);
            case Keys.Down:
                return Input.GetKey(downKey);
            case Keys.Left:
                return Input.GetKey(leftKey);
            case Keys.Right:
                return Input.GetKey(rightKey);
            case Keys.Fire:
                return Input.GetKey(fireKey);
            case Keys.Escape:
                return Input.GetKey(escapeKey);
            case Keys.Pause:
                return Input.GetKey(pauseKey);
            default:
                return false;
        }
    }

    /// <summary>
    /// Same mapping as GetKey, but true only on the frame the key goes down.
    /// </summary>
    public bool GetKeyDown(Keys key) {
        switch (key) {
            case Keys.Up:
                return Input.GetKeyDown(upKey);
            case Keys.Down:
                return Input.GetKeyDown(downKey);
            case Keys.Left:
                return Input.GetKeyDown(leftKey);
            case Keys.Right:
                return Input.GetKeyDown(rightKey);
            case Keys.Fire:
                return Input.GetKeyDown(fireKey);
            case Keys.Escape:
                return Input.GetKeyDown(escapeKey);
            case Keys.Pause:
                return Input.GetKeyDown(pauseKey);
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns KeyCode.None for any value outside the seven actions; KeyConfiguration shows the
    /// result as button text.
    /// </summary>
    public KeyCode GetKeyCode(Keys key) {
        switch (key) {
            case Keys.Up:
                return upKey;
            case Keys.Down:
                return downKey;
            case Keys.Left:
                return leftKey;
            case Keys.Right:
                return rightKey;
            case Keys.Fire:
                return fireKey;
            case Keys.Escape:
                return escapeKey;
            case Keys.Pause:
                return pauseKey;
            default:
                return KeyCode.None;
        }
    }

    /// <summary>
    /// A value outside the seven actions changes nothing.
    /// </summary>
    public void ConfigureNewKey(Keys key, KeyCode newKey) {
        switch (key) {
            case Keys.Up:
                upKey = newKey;
                break;
            case Keys.Down:
                downKey = newKey;
                break;
            case Keys.Left:
                leftKey = newKey;
                break;
            case Keys.Right:
                rightKey = newKey;
                break;
            case Keys.Fire:
                fireKey = newKey;
                break;
            case Keys.Escape:
                escapeKey = newKey;
                break;
            case Keys.Pause:
                pauseKey = newKey;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fires a single shot through the ship, not continuous fire.
    /// </summary>
    public void FireOnce() {
        if (GameManager.instance.paused) {
            return;
        }

        GameManager.instance.currentPlayerShip.Fire();
    }

    public void StartFiring() {
        if (GameManager.instance.paused) {
            return;
        }

        // Sets the ship's touchFiring flag; the ship keeps firing from it until StopFiring clears
        // it.
        GameManager.instance.currentPlayerShip.touchFiring = true;
    }

    public void StopFiring() {
        if (GameManager.instance.paused) {
            return;
        }

        GameManager.instance.currentPlayerShip.touchFiring = false;
    }

    public void TouchToPause() {
        if (GameManager.instance.paused) {
            return;
        }

        GUIManager.instance.PlayingToPause();
    }

    /// <summary>
    /// Ends the run, and EndGame then opens the upgrade screen.
    /// </summary>
    public void TouchToUpgrade() {
        if (GameManager.instance.paused) {
            return;
        }

        GameManager.instance.EndGame();
    }
}
