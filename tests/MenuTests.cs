/*
 * Drives the main menu and the settings scene through the Play helpers. Each test starts from
 * cleared PlayerPrefs with a chosen saved level, presses buttons by object name and waits with
 * Play.Until, which allows up to 60 frames per second given. It then checks UI text, PlayerPrefs,
 * the music AudioSource and the sound lines collected in Play.Log. Click sounds are counted as log
 * lines, so most checks compare a count with the count taken just before the action.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuShowsTheSavedLevelAndItsButtonsWork()
    {
        // With level 2 saved the play label must name act 2; after the restart at 31 with level 0
        // it switches to the start text.
        Play.Start(level: 2);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.Equal("Продолжить: акт 2", Play.Find<TextMeshProUGUI>("PlayLabel").text);
        // The shown tip only has to be one of the candidate texts on the same object's
        // TextApplicator, not a fixed one.
        Assert.Contains(Play.Find<TextMeshProUGUI>("Tip").text, Play.Find<TextApplicator>("Tip").texts);
        var environment = GameObject.Find("Environment2(Clone)").transform;
        // The menu camera sits exactly at the environment spawned for the saved level, here
        // Environment2.
        Assert.Equal(environment.position, Camera.main.transform.position);

        Play.Click("Settings");
        Assert.Equal(1, Play.Count("sound: one-shot Click at 1.00"));
        Play.Until(() => Play.Scene == "Settings" && !Play.Loading, 5);
        Play.Click("Back");
        Play.Until(() => Play.Scene == "MainMenu" && !Play.Loading, 5);
        // Taken after the Settings round trip, because the clicks made there are already in the
        // log.
        int clicks = Play.Count("sound: one-shot Click at 1.00");
        Play.Click("Play");
        Assert.Equal(clicks + 1, Play.Count("sound: one-shot Click at 1.00"));
        // Any saved level other than 0 leads to Gameplay1, as in Play.ToGameplay.
        Play.Until(() => Play.Scene == "Gameplay1", 1);

        Play.Start();
        Assert.Equal("Начать", Play.Find<TextMeshProUGUI>("PlayLabel").text);
        bool quit = false;
        // Exit passes only if it raises Application.quitting, which this handler records.
        Application.quitting += () => quit = true;
        Play.Click("Exit");
        Assert.True(quit);
    }

    [Fact]
    public void SettingsSlidersStoreVolumesAndResetRestoresThem()
    {
        Play.Start(level: 2);
        Play.Click("Settings");
        Play.Until(() => Play.Scene == "Settings" && !Play.Loading, 5);
        var music = Play.Find<Slider>("MusicVolume");
        // PlayerPrefs were cleared, so these are the defaults: 0.7 for music and 1 for sound.
        Assert.Equal(0.7f, music.value);
        Assert.Equal(1f, Play.Find<Slider>("SoundVolume").value);
        // Unlike Play.Count, Clicks matches the click line at any volume.
        int clicks = Clicks();

        music.value = 0.4f;
        Assert.Equal(0.4f, SettingUtility.GetFloat(SettingKey.MusicVolume));
        Assert.Equal(0.4f, Play.Music.volume);
        // The fill colour is the slider's gradient sampled at the new value, 0.4.
        Assert.Equal(Play.Find<SliderSetting>("MusicVolume").gradient.Evaluate(0.4f), Play.Find<Image>("MusicVolumeFill").color);
        Assert.Contains(Play.Find<TextMeshProUGUI>("MusicVolumeCaption").text, new[] { "Громко!", "Слышно", "В самый раз" });
        Assert.Equal(clicks + 1, Clicks());
        Engine.RunSeconds(0.1f);
        music.value = 0.5f;
        // A change 0.1 s after the first plays no click, while the one at 61, 0.3 s after the
        // first, does, so slider clicks are spaced out in time.
        Assert.Equal(clicks + 1, Clicks());
        Engine.RunSeconds(0.2f);
        music.value = 0.6f;
        Assert.Equal(clicks + 2, Clicks());

        Play.Click("Back");
        Play.Until(() => Play.Scene == "MainMenu" && !Play.Loading, 5);
        Play.Click("Settings");
        Play.Until(() => Play.Scene == "Settings" && !Play.Loading, 5);
        // The settings scene was reloaded, so the old slider reference is replaced.
        music = Play.Find<Slider>("MusicVolume");
        clicks = Clicks();
        Play.Click("Reset");
        Assert.Equal(clicks + 1, Clicks());
        Assert.Equal(0.7f, music.value);
        Assert.Equal(1f, Play.Find<Slider>("SoundVolume").value);
        Assert.Equal(0.7f, Play.Music.volume);

        var pointer = Play.Find<PointerEvents>("ResetSaves");
        pointer.down.Invoke();
        Engine.RunSeconds(1f);
        // Half full after 1 s of holding, so the hold completes at about 2 s; at 2.1 s the level
        // is 0, and the -1 default tells a missing key from a reset one.
        Assert.InRange(Play.Find<Image>("ResetSaves").fillAmount, 0.45f, 0.55f);
        Engine.RunSeconds(1.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("Level", -1));
        // The pointer is never released: half a second after the reset the fill is back at 0, and
        // a second later it is filling again.
        PlayerPrefs.SetInt("Level", 2);
        Engine.RunSeconds(0.5f);
        Assert.Equal(0f, Play.Find<Image>("ResetSaves").fillAmount);
        Engine.RunSeconds(1f);
        Assert.InRange(Play.Find<Image>("ResetSaves").fillAmount, 0.1f, 0.3f);
        Play.NoErrors();
    }

    static int Clicks() => Play.Log.Count(l => l.StartsWith("sound: one-shot Click"));

    [Fact]
    public void ResetSavesReleasedEarlyDrainsAndKeepsTheLevel()
    {
        Play.Start(level: 2);
        Play.Click("Settings");
        Play.Until(() => Play.Scene == "Settings", 1);
        var pointer = Play.Find<PointerEvents>("ResetSaves");
        pointer.down.Invoke();
        Engine.RunSeconds(1.5f);
        // Released at 1.5 s, before the 2 s the hold needs, so the fill drains to 0 and the saved
        // level 2 survives.
        pointer.up.Invoke();
        Engine.RunSeconds(2f);
        Assert.Equal(0f, Play.Find<Image>("ResetSaves").fillAmount);
        Assert.Equal(2, PlayerPrefs.GetInt("Level", -1));
    }

    [Fact]
    public void MusicCrossfadesToTheGameplayThemeAndFollowsTheSetting()
    {
        Play.Start(level: 1);
        Play.Click("Play");
        Play.Until(() => Play.Scene == "Gameplay1", 1);
        Engine.RunSeconds(1.5f);
        // Halfway through the crossfade from the menu music at 0.7, the volume is about 0.35.
        Assert.InRange(Play.Music.volume, 0.33f, 0.37f);
        SettingUtility.SetFloat(SettingKey.MusicVolume, 0.5f);
        // Changing the setting mid-fade leaves the fading volume alone.
        Assert.InRange(Play.Music.volume, 0.33f, 0.37f);
        Engine.RunSeconds(1.6f);
        Assert.Equal("GameplayTheme", Play.Music.clip.name);
        // The gameplay theme starts exactly once, at volume 0, and rises to the new 0.5 setting by
        // 120.
        Assert.Equal(1, Play.Count("sound: play GameplayTheme at 0.00"));
        Engine.RunSeconds(3f);
        Assert.Equal(0.5f, Play.Music.volume);
        SoundManager.Instance.SwitchMusic(Play.Music.clip);
        // Switching to the clip already playing keeps its volume instead of fading it again.
        Assert.Equal(0.5f, Play.Music.volume);
        SettingUtility.SetFloat(SettingKey.MusicVolume, 0.3f);
        // Once no fade runs, a new setting applies at once.
        Assert.Equal(0.3f, Play.Music.volume);
        SoundManager.Instance.PauseMusic();
        Assert.False(Play.Music.isPlaying);
        SoundManager.Instance.PlayMusic();
        Assert.True(Play.Music.isPlaying);
    }
}
