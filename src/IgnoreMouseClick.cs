using UnityEngine;
using UnityEngine.EventSystems;

public class IgnoreMouseClick : MonoBehaviour, ICanvasRaycastFilter {
    /// <summary>
    /// Pointer id -1 is the left mouse button, so this reports a hit only when the mouse isn't over
    /// any UI object.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
        /*
         * Fix for raycasting issue with image child of button
         * Prevents raycasts being obscured only when on a button.
         * Does not stop the raycast hitting any other 3d object behind/underneath.
         */
        return !EventSystem.current.IsPointerOverGameObject(-1);
    }
}
