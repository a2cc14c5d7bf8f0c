/*
 * Starts the program through Scenes.Start alone and checks that the loading screen is opaque at
 * 0.6 s and that the main menu then plays MainTheme at the default volumes.
 */
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void FirstLoadShowsTheMainMenuWithDefaultVolumes()
    {
        Scenes.Start();
        Engine.RunSeconds(0.6f);
        Assert.Equal(1f, Play.Find<CanvasGroup>("LoadingScreen(Clone)").alpha);
        Play.Until(() => Play.Scene == "MainMenu" && !Play.Loading, 4);
        Assert.Equal(1f, SettingUtility.GetFloat(SettingKey.SoundVolume));
        Assert.Equal(0.7f, SettingUtility.GetFloat(SettingKey.MusicVolume));
        Assert.True(Play.Music.isPlaying);
        Assert.Equal("MainTheme", Play.Music.clip.name);
        Assert.Equal(0.7f, Play.Music.volume);
    }
}
