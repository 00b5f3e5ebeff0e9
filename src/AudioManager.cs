/*
 * Keeps the shared sound clips, a ship audio prefab and mixer groups for player, enemy, explosion
 * and hit sounds, and exposes them through a static instance.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour {
    public AudioClip[] shootClips;
    public AudioClip[] explosionsClips;
    public AudioClip purchaseClip;
    public AudioClip upgradeClip;
    public AudioClip pickupClip;
    public AudioClip hitClip;
    public AudioClip focusClip;
    public AudioClip useClip;
    /// <summary>
    /// Set in Awake, so it is null until this object has woken; if a second copy wakes, it replaces
    /// the first.
    /// </summary>
    public static AudioManager instance;
    public GameObject shipAudioPrefab;
    public AudioMixerGroup playerMixerGroup;
    public AudioMixerGroup enemyMixerGroup;
    public AudioMixerGroup explosionMixerGroup;
    public AudioMixerGroup hitMixerGroup;

    void Awake() {
        instance = this;
    }
}
