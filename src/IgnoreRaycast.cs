/*
 * Always rejects UI raycasts, so this object's graphic never takes pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter {
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
        return false;
    }
}
