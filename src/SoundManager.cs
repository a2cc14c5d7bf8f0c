/*
 * Keeps one persistent pair of audio sources built at runtime under this object: a looping music
 * channel and a one-shot effects channel. Initialize must be called explicitly and only after
 * SettingUtility.Initialize, since it subscribes to OnSettingsChanged. Later instances leave
 * Instance alone. Volumes follow the stored settings, except that a running crossfade controls the
 * music volume until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    AudioSource musicSource;
    AudioSource sfxSource;




    float musicVolume;
    float sfxVolume;

    public AudioClip musicClip;
    
    
    public void Initialize()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            return; //Уже есть какой-то SoundManager
        }

        musicSource = new GameObject("MusicSource", new System.Type[] { typeof(AudioSource) })
            .GetComponent<AudioSource>();
        musicSource.transform.parent = transform;
        musicSource.loop = true;
        if (musicClip != null)
        {
            musicSource.clip = musicClip;
        }
        else
        {
            Debug.LogError("Не установлена музыка");
        }
        musicSource.Play();

        sfxSource = new GameObject("sfxSource", new System.Type[] { typeof(AudioSource) })
            .GetComponent<AudioSource>();
        sfxSource.transform.parent = transform;
        sfxSource.loop = false;
        sfxSource.playOnAwake = false;

        SettingUtility.OnSettingsChanged.AddListener(ApplySettings);
        ApplySettings();
        // Keeps the sources and the Instance reference alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }


    public void ApplySettings()
    {
        musicVolume = SettingUtility.GetFloat(SettingKey.MusicVolume);
        // During a crossfade the fade loop sets the volume itself, but the new value is still
        // stored in musicVolume for the fade-in to target.
        if (switchMusicCoroutine == null)
        {
            musicSource.volume = musicVolume;
        }

        sfxVolume = SettingUtility.GetFloat(SettingKey.SoundVolume);
        sfxSource.volume = sfxVolume;
    }

    Coroutine switchMusicCoroutine;

    public void SwitchMusic(AudioClip music)
    {
        if (musicSource.clip == music)
        {
            Debug.Log("Тот же самый трек, переключение не требуется");
            return;
        }

        if (switchMusicCoroutine != null)
        {
            // Stopping a running fade leaves the volume where it was, and the new fade starts from
            // that level.
            StopCoroutine(switchMusicCoroutine);
        }

        switchMusicCoroutine = StartCoroutine(SwitchMusicCoroutine(music));

    }

    /// <summary>
    /// Fades out over three seconds, swaps the clip and restarts it, then fades in over three
    /// seconds to the current music setting. For example, starting from 0.7, the volume after 1.5 s
    /// is 0.35.
    /// </summary>
    IEnumerator SwitchMusicCoroutine(AudioClip newMusic)
    {
        float fadeDuration = 3;
        float startVolume = musicSource.volume;
        float timer = 0;

        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            float parameter = timer/fadeDuration;
            musicSource.volume = Mathf.Lerp(startVolume, 0, parameter);
            yield return null;
        }

        // The timer can overshoot the last step, so exact end values are set after each loop.
        musicSource.volume = 0;
        musicSource.clip = newMusic;
        musicSource.Play();

        timer = 0;
        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            float parameter = timer / fadeDuration;
            musicSource.volume = Mathf.Lerp(0, musicVolume, parameter);
            yield return null;
        }

        musicSource.volume = musicVolume;
        // Clearing the handle returns music volume control to ApplySettings.
        switchMusicCoroutine = null;
    }

    public void PlaySfx(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }

    public void PlaySfx(List<AudioClip> clips)
    {
        if (clips.Count == 0)
        {
            return;
        }

        // With int bounds the upper limit is excluded, so every valid index can be picked.
        int randomIndex = Random.Range(0, clips.Count);
        sfxSource.PlayOneShot(clips[randomIndex]);
    }

    public void PlayMusic()
    {
        musicSource.Play();
    }

    public void PauseMusic()
    {
        musicSource.Pause();
    }

}
