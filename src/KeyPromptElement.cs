using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A key prompt's button. KeyConfiguration sets keyId to the Keys value it rebinds.
/// </summary>
public class KeyPromptElement : MonoBehaviour {
    public int keyId;
    public Text buttonText;

    public void PromptForKey() {
        KeyConfiguration.instance.StartCoroutine(KeyConfiguration.instance.WaitForNewControlKey(keyId));
    }
}
