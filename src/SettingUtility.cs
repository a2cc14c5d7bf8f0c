/*
 * Stores the music and sound volumes in PlayerPrefs and announces every change through static
 * UnityEvents. Initialize must run before any SetFloat or ResetSettings call, because both invoke
 * the events it creates. Defaults are written only once, guarded by a SettingsInitialized flag.
 * ResetSettings clears that flag so the defaults are written again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum SettingKey
{
    None,
    MusicVolume,
    SoundVolume
}
public static class SettingUtility
{
    public static UnityEvent OnSettingsChanged;
    public static UnityEvent OnSettingsReset;

    public static void Initialize()
    {
        OnSettingsChanged = new UnityEvent();
        OnSettingsReset = new UnityEvent();
        InitializeSettings();
    }


    public static void InitializeSettings()
    {
        if (PlayerPrefs.GetInt("SettingsInitialized", 0) == 1)
        {
            return;
        }

        SetFloat(SettingKey.SoundVolume, 1);
        SetFloat(SettingKey.MusicVolume, .7f);
        PlayerPrefs.SetInt("SettingsInitialized", 1);
    }

    public static void ResetSettings()
    {
        PlayerPrefs.SetInt("SettingsInitialized", 0);
        InitializeSettings();

        OnSettingsReset.Invoke();
        OnSettingsChanged.Invoke();
    }

    public static void SetFloat(SettingKey key, float value)
    {
        PlayerPrefs.SetFloat(IdByKey(key), value);
        OnSettingsChanged.Invoke();
    }

    public static float GetFloat(SettingKey key)
    {
        // With no stored entry for the key, PlayerPrefs returns 0.
        return PlayerPrefs.GetFloat(IdByKey(key));
    }

    public static string IdByKey(SettingKey key)
    {
        switch (key)
        {
            case SettingKey.MusicVolume:
                return "MusicVolume";
            case SettingKey.SoundVolume:
                return "SoundVolume";
            default:
                // Every other key, including None, maps to this same shared entry.
                return "?";
        }
    }
}
