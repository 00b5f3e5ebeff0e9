using UnityEngine;

/// <summary>
/// The world corners of the main camera's view, which the ships keep to.
/// </summary>
public class ScreenManager : MonoBehaviour {
    public static ScreenManager instance;
    public Vector3 topRight;
    public Vector3 bottomLeft;

    void Awake() {
        instance = this;
        UpdateScreen();
    }

    public void UpdateScreen() {
        bottomLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        topRight = Camera.main.ViewportToWorldPoint(Vector3.one);
    }
}
