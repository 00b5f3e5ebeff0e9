/*
 * Rebinds the controls. WaitForNewControlKey opens the prompt panel at the end of the frame and
 * records which action is being changed. Update then takes the next key press, or cancels on
 * Escape, sends it to InputManager, refreshes every button label and saves. Each prompt's index in
 * prompts is the Keys value it stands for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class KeyConfiguration : MonoBehaviour {
    public static KeyConfiguration instance;
    public GameObject keyPromptPanel;
    public KeyPromptElement[] prompts;
    private bool waitForKey;
    private int waitKeyId = -1;
    private KeyCode[] validKeyCodes;

    void Awake() {
        instance = this;
    }

    void Start() {
        for (int i = 0; i < prompts.Length; i++) {
            if (prompts[i]) {
                // Empty slots are skipped, so an index keeps matching its Keys value even when
                // some prompts are missing.
                prompts[i].keyId = i;
            }
        }

        // Every KeyCode value, scanned by GetPressedKey to find which one went down.
        validKeyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
        UpdateKeyUI();
    }

    void Update() {
        if (waitForKey && keyPromptPanel.activeInHierarchy) {
            // Escape is checked before any other key, so it cancels the prompt instead of being
            // bound.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                DisableKeyPrompt();
            } else if (Input.anyKeyDown) {
                KeyCode key = GetPressedKey();
                // Returns None when no listed KeyCode went down this frame, and the prompt stays
                // open.
                if (key != KeyCode.None) {
                    SetNewKey(key);
                }
            }
        }
    }

    public IEnumerator WaitForNewControlKey(int keyId) {
        yield return new WaitForEndOfFrame();
        keyPromptPanel.SetActive(true);
        waitForKey = true;
        waitKeyId = keyId;
    }

    private void SetNewKey(KeyCode key) {
        // waitKeyId is cast back to the action it came from through the prompt's index.
        InputManager.input.ConfigureNewKey((Keys)waitKeyId, key);
        UpdateKeyUI();
        DisableKeyPrompt();
        print(key + " = " + ((int)key));
        SaveManager.instance.Save();
    }

    private void DisableKeyPrompt() {
        keyPromptPanel.SetActive(false);
        waitKeyId = -1;
        waitForKey = false;
    }

    public void UpdateKeyUI() {
        for (int i = 0; i < prompts.Length; i++) {
            if (prompts[i]) {
                string key = Utils.KeyToString(InputManager.input.GetKeyCode((Keys)i));
                prompts[i].buttonText.text = key;
            }
        }
    }

    private KeyCode GetPressedKey() {
        // If several keys go down in the same frame, the first in enum order wins.
        for (int i = 0; i < validKeyCodes.Length; i++) {
            if (Input.GetKeyDown(validKeyCodes[i])) {
                return validKeyCodes[i];
            }
        }

        return KeyCode.None;
    }
}
