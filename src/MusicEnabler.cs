/*
 * Each time this object is enabled, the music switches to its clip.
 */
using UnityEngine;

public class MusicEnabler : MonoBehaviour
{
    public AudioClip music;

    void OnEnable()
    {
        SoundManager.Instance.SwitchMusic(music);
    }
}
