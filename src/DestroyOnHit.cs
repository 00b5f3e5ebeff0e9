/*
 * Turns off whatever enters its trigger or collides with it, through both the trigger path and the
 * collision path.
 */
using UnityEngine;

public class DestroyOnHit : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D other) {
        other.gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D other) {
        other.gameObject.SetActive(false);
    }
}
