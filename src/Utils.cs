using UnityEngine;
using System.Collections;

public static class Utils {
    /// <summary>
    /// Plays the clip at that volume, its pitch varied by up to pitchRange either way.
    /// </summary>
    public static void PlayAudio(AudioSource source, AudioClip clip, float volume, float pitchRange) {
        source.volume = volume;
        source.pitch = 1 + Random.Range(-pitchRange, pitchRange);
        source.PlayOneShot(clip);
    }

    public static IEnumerator PlayAudioWait(AudioSource source, AudioClip clip, float volume, float pitchRange) {
        PlayAudio(source, clip, volume, pitchRange);
        yield return new WaitForSeconds(clip.length / source.pitch);
    }

    /// <summary>
    /// The name a key prompt shows: digits without their Alpha prefix.
    /// </summary>
    public static string KeyToString(KeyCode key) {
        string name = key.ToString();
        return name.StartsWith("Alpha") ? name.Substring(5) : name;
    }

    /// <summary>
    /// The next or previous value in min..max-1, wrapping round at either end.
    /// </summary>
    public static int IncrementDecrement(int value, int min, int max, bool up) {
        if (up) {
            return value + 1 >= max ? min : value + 1;
        }
        return value - 1 < min ? max - 1 : value - 1;
    }

    public static void SetAnchors(RectTransform rect, float minX, float minY, float maxX, float maxY) {
        rect.anchorMin = new Vector2(minX, minY);
        rect.anchorMax = new Vector2(maxX, maxY);
    }
}
