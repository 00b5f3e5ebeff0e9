/*
 * When this object is turned off, stops touch firing if a ship is equipped.
 */
using UnityEngine;

public class DisableFiring : MonoBehaviour {

    void OnDisable() {
        if (InputManager.input && GameManager.instance.currentPlayerShip) {
            InputManager.input.StopFiring();
        }
    }
}
