/*
 * Turns its object off, rather than destroying it, once its particle system has no live particles
 * left.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
    private ParticleSystem pSys;

    void Awake() {
        pSys = GetComponent<ParticleSystem>();
    }

    void Update() {
        if (!pSys.IsAlive()) {
            gameObject.SetActive(false);
        }
    }
}
