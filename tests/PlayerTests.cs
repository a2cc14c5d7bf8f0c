/*
 * Covers the player in Gameplay1, and in BossFight for zoom: walking, mouse look, jumping, zoom,
 * melee and fireball attacks with their health cost, the HUD, death and respawn, the pause menu
 * and the loading screen. Keys are held through Play.Key for a given time, and mouse and scroll
 * input go through Input. Engine.RunSeconds advances time so that timed effects can be read
 * part-way through.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class PlayerTests
{
    static Camera Eye => Play.Player.GetComponentInChildren<Camera>();

    [Fact]
    public void PlayerWalksLooksJumpsAndZooms()
    {
        Play.ToGameplay(1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        var body = Play.Player.transform;
        Play.Key(KeyCode.W, 1);
        // One second of W moves about 5 units along +z while staying on the ground.
        Assert.InRange(body.position.z, 4.5f, 5.5f);
        Assert.InRange(body.position.y, -0.01f, 0.01f);
        // Moving widens the view above the 60° field of view seen at 257.
        Assert.True(Eye.fieldOfView > 61.5f);

        Input.MoveMouse(45, 0);
        Engine.RunSeconds(0.5f);
        var start = body.position;
        Play.Key(KeyCode.W, 1);
        var step = body.position - start;
        Assert.InRange(Vector3.Angle(Vector3.forward, step), 85, 95);
        // After the turn, W moves about 90° away from +z and toward +x.
        Assert.True(step.x > 0);

        Input.MoveMouse(0, 500);
        Engine.RunSeconds(0.5f);
        // Pitch stops at straight up and straight down however far the mouse moves; positive
        // vertical movement looks up.
        Assert.InRange(Vector3.Angle(Vector3.up, Eye.transform.forward), 0, 1);
        Input.MoveMouse(0, -500);
        Engine.RunSeconds(0.5f);
        Assert.InRange(Vector3.Angle(Vector3.down, Eye.transform.forward), 0, 1);

        Play.Key(KeyCode.Space);
        Engine.RunSeconds(0.2f);
        float height = body.position.y;
        Assert.True(height > 0.3f);
        Play.Key(KeyCode.Space);
        Engine.RunSeconds(0.05f);
        // A second Space in the air lifts the body by less than 0.2, so it gives no new jump.
        Assert.True(body.position.y < height + 0.2f);
        Engine.RunSeconds(1.5f);
        Assert.InRange(body.position.y, -0.01f, 0.01f);

        SceneLoader.Instance.LoadScene(SceneKey.BossFight);
        Play.Until(() => Play.Scene == "BossFight" && !Play.Loading, 5);
        Input.Scroll(10);
        Engine.Frame();
        // From 60°, 10 scroll units give 37.5°; 30 more would pass 15° and stop there; −40 returns
        // to 60° and no further.
        Assert.Equal(37.5f, Eye.fieldOfView, 2);
        Input.Scroll(30);
        Engine.Frame();
        Assert.Equal(15f, Eye.fieldOfView, 2);
        Input.Scroll(-40);
        Engine.Frame();
        Assert.Equal(60f, Eye.fieldOfView, 2);
        Play.NoErrors();
    }

    [Fact]
    public void SwordSwingsAndFireballsFlyFromAlternatingHands()
    {
        Play.ToGameplay(1);
        var player = Play.Player;
        Assert.Equal(CurrentWeapon.Melee, player.currentWeapon);
        Play.Key(KeyCode.Mouse0);
        // Each swing started costs 1 health.
        Assert.Equal(99f, player.health.health);
        Engine.RunSeconds(0.3f);
        Assert.True(player.meeleWeapon.MeeleDamageBox.activeSelf);
        Play.Key(KeyCode.Mouse0);
        // A click during a running swing costs nothing and plays no second Swing sound.
        Assert.Equal(99f, player.health.health);
        Engine.RunSeconds(0.3f);
        Assert.False(player.meeleWeapon.MeeleDamageBox.activeSelf);
        Assert.Single(Play.Log, l => l.StartsWith("sound: one-shot Swing"));
        Play.Key(KeyCode.Mouse0);
        Assert.Equal(98f, player.health.health);
        Engine.RunSeconds(0.6f);

        Play.Key(KeyCode.Alpha2);
        Assert.Equal(CurrentWeapon.Ranged, player.currentWeapon);
        Play.Key(KeyCode.Alpha1);
        // Right after switching to ranged, pressing 1 does not switch back; after 0.6 s it does,
        // at 306.
        Assert.Equal(CurrentWeapon.Ranged, player.currentWeapon);
        Engine.RunSeconds(0.6f);

        Play.Key(KeyCode.Mouse0);
        Engine.RunSeconds(0.4f);
        var first = GameObject.Find("Fireball(Clone)").transform;
        var trail = first.GetComponentInChildren<ParticleSystem>();
        // Renamed so the second fireball can be found by the clone name.
        first.name = "First";
        // A fireball costs 2 health: 98 to 96, and 94 after the second.
        Assert.Equal(96f, player.health.health);
        var from = first.position;
        Engine.RunSeconds(0.25f);
        // About 5 units along z in 0.25 s.
        Assert.InRange(first.position.z - from.z, 4f, 6f);
        Play.Key(KeyCode.Mouse0);
        Engine.RunSeconds(0.4f);
        var second = GameObject.Find("Fireball(Clone)").transform;
        Assert.Equal(94f, player.health.health);
        // The first fireball left on the +x side and the second on the −x side.
        Assert.True(from.x > 0 && second.position.x < 0);

        Play.Until(() => !first, 2);
        // The trail is stopped once its fireball is destroyed but outlives it, and is gone about
        // 1.1 s later.
        Assert.True(trail.isStopped);
        Engine.RunSeconds(1.1f);
        Assert.False(trail);

        Play.Key(KeyCode.Alpha1);
        Assert.Equal(CurrentWeapon.Melee, player.currentWeapon);
        Play.NoErrors();
    }

    [Fact]
    public void HealthShowsOnTheHudAndDeathReloadsAtTheSpawn()
    {
        Play.ToGameplay(1);
        var health = Play.Player.health;
        health.TakeDamage(75);
        Engine.RunSeconds(1.6f);
        // At 25 health the HP bar is 100 wide after 1.6 s, and the colour filter is the HUD
        // gradient sampled at 0.25.
        Assert.Equal(100f, Play.Find<RectTransform>("HpBar").sizeDelta.x);
        Play.Find<PostProcessVolume>("PostProcess").profile.TryGetSettings(out ColorGrading grading);
        Assert.Equal(Play.Find<PlayerGUI>("HUD").filterByHpPercent.Evaluate(0.25f), grading.colorFilter.value);
        Assert.Equal(1f, Play.Find<CanvasGroup>("MeleeIcon").alpha);
        // With the sword selected its icon is opaque and the ranged icon half transparent.
        Assert.Equal(0.5f, Play.Find<CanvasGroup>("RangedIcon").alpha);

        Play.Teleport(10, 10);
        health.TakeDamage(100);
        Assert.Equal(0f, health.health);
        Engine.RunSeconds(4.5f);
        Assert.True(GameObject.Find("DeathScreen(Clone)"));
        Play.Until(() => !Play.Loading, 3);
        Assert.Equal("Gameplay1", Play.Scene);
        Assert.Equal(100f, Play.Player.health.health);
        // Death at (10, 10) brings the death screen, then Gameplay1 reloads with full health at
        // the origin, not where the player died.
        Assert.Equal(Vector3.zero, Play.Player.transform.position);
    }

    [Fact]
    public void HealthClampsAndUnchangedHealthFiresNothing()
    {
        Play.ToGameplay(1);
        var health = Play.Player.health;
        int damaged = 0, healed = 0, died = 0, changed = 0;
        health.OnDamaged.AddListener(() => damaged++);
        health.OnHealed.AddListener(() => healed++);
        health.OnDie.AddListener(() => died++);
        health.OnHealthChanged.AddListener(v => changed++);
        health.TakeDamage(-10);
        // Negative damage at full health changes nothing and fires no event.
        Assert.Equal((0, 0, 0), (damaged, healed, changed));
        health.TakeDamage(40);
        health.TakeDamage(-200);
        Assert.Equal(100f, health.health);
        // 40 damage then −200 heals to the 100 cap: one damage, one heal, two changes.
        Assert.Equal((1, 1, 2), (damaged, healed, changed));
        health.TakeDamage(500);
        Assert.Equal(0f, health.health);
        // 500 damage stops at 0 and fires one death.
        Assert.Equal((1, 1, 3), (damaged, died, changed));
    }

    [Fact]
    public void PauseMenuFadesStopsTimeAndLeadsToTheMenu()
    {
        Play.ToGameplay(1);
        var menu = Play.Find<CanvasGroup>("PauseMenu");
        Play.Click("Menu");
        Engine.RunSeconds(1);
        // Pressing the Menu button while the pause menu is hidden does not change the scene.
        Assert.Equal("Gameplay1", Play.Scene);

        Play.Key(KeyCode.Escape);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Engine.RunSeconds(0.25f);
        Assert.InRange(menu.alpha, 0.3f, 0.7f);
        // After 0.25 s of the fade, menu alpha and time scale are both about halfway.
        Assert.InRange(Time.timeScale, 0.3f, 0.7f);
        Engine.RunSeconds(0.3f);
        Assert.Equal((1f, 0f), (menu.alpha, Time.timeScale));
        float health = Play.Player.health.health;
        Play.Key(KeyCode.Mouse0);
        // While paused a click spends no health, so no attack starts.
        Assert.Equal(health, Play.Player.health.health);
        Play.Click("Resume");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Engine.RunSeconds(0.6f);
        Assert.Equal((0f, 1f), (menu.alpha, Time.timeScale));

        Play.Key(KeyCode.Escape);
        Engine.RunSeconds(0.6f);
        Play.Click("Menu");
        Play.Until(() => Play.Scene == "MainMenu", 2);
        // Leaving to the main menu from a pause restores normal time.
        Assert.Equal(1f, Time.timeScale);
        Play.NoErrors();
    }

    [Fact]
    public void LoadingScreenStaysTheMinimumTimeAndASecondLoadIsDropped()
    {
        Play.Start();
        Play.Click("Settings");
        // Requested while the Settings load is running; this load is dropped.
        SceneLoader.Instance.LoadScene(SceneKey.BossFight);
        Engine.RunSeconds(0.25f);
        // The loading screen is half faded in after 0.25 s.
        Assert.InRange(Play.Find<CanvasGroup>("LoadingScreen(Clone)").alpha, 0.4f, 0.6f);
        Play.Until(() => Play.Scene == "Settings", 1);
        Engine.RunSeconds(1.8f);
        // Settings is reached within 1 s, but the loading screen still shows after a further 1.8
        // s, since it stays for a minimum time.
        Assert.True(Play.Loading);
        Play.Until(() => !Play.Loading, 1);
        Engine.RunSeconds(1);
        // BossFight never loads.
        Assert.Equal("Settings", Play.Scene);
    }
}
