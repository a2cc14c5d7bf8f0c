/*
 * Covers the world of Gameplay1: the placed wolf's hunting, biting, return home and death with its
 * gem drop, and how its senses reach the player. It also covers the timed health spawner, the
 * bonfire save and the trigger volumes that lead to act 2 and the boss. Positions are set with
 * Play.Teleport, which moves the player and runs one frame. Results are read from the wolf, the
 * player's health, PlayerPrefs and the sound log.
 */
using System;
using UnityEngine;
using Xunit;

public class WorldTests
{
    static Enemy FirstWolf => GameObject.Find("Wolf").GetComponent<Enemy>();
    /// <summary>
    /// The wolf's start point, used to check that it returns.
    /// </summary>
    static readonly Vector3 WolfHome = new Vector3(0, 0, 25);

    [Fact]
    public void WolfHuntsBitesGoesHomeAndDiesToTheSwordDroppingHealingGems()
    {
        Play.ToGameplay(1);
        var wolf = FirstWolf;
        var health = Play.Player.health;
        Play.Teleport(0, 16);
        // At z 16 the player is 9 units from the wolf's home and is noticed within 0.5 s.
        Play.Until(() => wolf.movement.triggered, 0.5f);
        Play.Until(() => health.health < 100, 5);
        float bite = 100 - health.health;
        Assert.InRange(bite, 3f, 5f);
        // The bite is 3 to 5 health and a multiple of 0.1.
        Assert.Equal(Math.Round(bite * 10), bite * 10, 3);
        Assert.True(Vector3.Distance(wolf.transform.position, Play.Player.transform.position) < wolf.attackDistance);

        // At z −10, 35 units away, the wolf stops hunting at once and walks back to within 2 units
        // of home.
        Play.Teleport(0, -10);
        Assert.False(wolf.movement.triggered);
        Play.Until(() => wolf.movement.idled, 10);
        Assert.True(Vector3.Distance(wolf.transform.position, WolfHome) < 2);

        var hitbox = wolf.GetComponentInChildren<EnemyHitbox>();
        int healed = 0;
        health.OnHealed.AddListener(() => healed++);
        Play.Teleport(0, 21);
        Play.Until(() => Vector3.Distance(wolf.transform.position, Play.Player.transform.position) < 2, 3);
        Play.Key(KeyCode.Mouse0);
        // One sword hit leaves the wolf at 25, and the next, 0.7 s later, kills it.
        Play.Until(() => wolf.health.health == 25, 1);
        Engine.RunSeconds(0.7f);
        Play.Key(KeyCode.Mouse0);
        Play.Until(() => !wolf.Alive, 1);
        Assert.Equal(1, Play.Count("sound: one-shot WolfDie at 1.00"));
        Assert.Equal(5, Play.CountObjects("HealingGem(Clone)"));
        // The five gems spawn 2 units above the wolf.
        Assert.Equal(wolf.transform.position.y + 2, GameObject.Find("HealingGem(Clone)").transform.position.y, 3);
        Engine.Frame();
        Assert.Null(wolf.GetComponent<Collider>());
        // One frame after death the wolf's collider and hitbox are gone.
        Assert.False(hitbox);

        Play.Until(() => healed > 0, 5);
        Assert.True(GameObject.Find("HealParticles(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void AWolfKilledTwiceDiesOnce()
    {
        Play.ToGameplay(1);
        var wolf = FirstWolf;
        wolf.health.TakeDamage(60);
        wolf.health.TakeDamage(60);
        Engine.Frame();
        Assert.Equal(1, Play.Count("sound: one-shot WolfDie at 1.00"));
        // A second lethal hit adds no second death sound or gem drop.
        Assert.Equal(5, Play.CountObjects("HealingGem(Clone)"));
    }

    [Fact]
    public void EyesIgnoreAPlayerBehindOutsideTheListenDistance()
    {
        Play.ToGameplay(1);
        var wolf = FirstWolf;
        Play.Teleport(0, 13.5f);
        Engine.RunSeconds(1);
        // At z 13.5, 11.5 units behind the wolf's home, nothing is noticed, yet at z 36.5, the
        // same distance in front, it is noticed in one frame; 9 units behind was noticed earlier.
        Assert.False(wolf.movement.triggered);
        Play.Teleport(0, 36.5f);
        Engine.Frame();
        Assert.True(wolf.movement.triggered);
    }

    [Fact]
    public void HpSpawnerDropsAGemThatDriftsToThePlayerAndHeals()
    {
        Play.ToGameplay(1);
        float start = Time.time;
        var health = Play.Player.health;
        health.TakeDamage(10);
        Play.Teleport(-6, -3);
        Play.Until(() => GameObject.Find("HealingGem(Clone)"), 26);
        // The gem appears between 15 and 25 s after the start.
        Assert.InRange(Time.time - start, 14.9f, 25.1f);
        // It heals 2 and is removed on pickup.
        Play.Until(() => health.health == 92, 5);
        Assert.False(GameObject.Find("HealingGem(Clone)"));
        Assert.True(GameObject.Find("HealParticles(Clone)"));
    }

    [Fact]
    public void BonfireSavesItsLevelAndHealsWhenAsked()
    {
        Play.ToGameplay(1);
        var prompt = Play.Find<CanvasGroup>("Prompt");
        var light = Play.Find<Light>("FireLight");
        float flicker = light.intensity;
        Engine.RunSeconds(0.5f);
        Assert.NotEqual(flicker, light.intensity);
        // The fire light's intensity changes over time within 0.5 to 4.5.
        Assert.InRange(light.intensity, 0.5f, 4.5f);

        Play.Player.health.TakeDamage(50);
        Play.Teleport(20, 0);
        Engine.RunSeconds(2);
        // Near the bonfire the prompt reaches about 0.6 in 2 s.
        Assert.InRange(prompt.alpha, 0.55f, 0.65f);
        Play.Key(KeyCode.E);
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        // E saves level 3, heals fully and plays Save once; the prompt then drops to about 0.3.
        Assert.Equal(100f, Play.Player.health.health);
        Assert.Equal(1, Play.Count("sound: one-shot Save at 1.00"));
        Engine.RunSeconds(1);
        Assert.InRange(prompt.alpha, 0.25f, 0.35f);
    }

    [Fact]
    public void ABonfireThatIsTheSaveShowsNoPrompt()
    {
        Play.ToGameplay(3);
        // Level 3 spawns the player at (20, 0, 5), by the bonfire that saved it, which then shows
        // no prompt and ignores E.
        Assert.Equal(new Vector3(20, 0, 5), Play.Player.transform.position);
        Play.Teleport(20, 0);
        Engine.RunSeconds(1);
        Play.Key(KeyCode.E);
        Assert.Equal(0f, Play.Find<CanvasGroup>("Prompt").alpha);
        Assert.Equal(0, Play.Count("sound: one-shot Save at 1.00"));
    }

    [Fact]
    public void TriggerVolumesPlayOnceAndLeadToAct2AndTheBoss()
    {
        Play.ToGameplay(1);
        Assert.Equal(Vector3.zero, Play.Player.transform.position);
        Play.Teleport(-12, 0);
        Play.Teleport(-5, 0);
        Play.Teleport(-12, 0);
        // Crossing x −12 twice plays the howl once.
        Assert.Equal(1, Play.Count("sound: one-shot Howl at 1.00"));

        Play.Teleport(-25, 0);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        // At x −25 level 2 is saved and Gameplay1 reloads with the player at (−40, 0, 0).
        Play.Until(() => Play.Scene == "Gameplay1" && Play.Player.transform.position == new Vector3(-40, 0, 0), 2);
        Play.Until(() => !Play.Loading, 3);
        Play.Teleport(0, -25);
        Play.Until(() => Play.Scene == "BossCut1", 2);
    }
}
