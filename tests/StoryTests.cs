/*
 * Follows the story flow: the intro cutscene, the first boss cutscene, the boss fight, the boss's
 * death cutscene and the credits. ToBossFight loads BossFight straight from the menu with level 1
 * saved. Skip shows the skip prompt with any key, checks that it is fully white and confirms with
 * Space. Boss tuning fields are set directly to force dodges and strike counts.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    /// <summary>
    /// White means the skip prompt is fully shown.
    /// </summary>
    static Color Prompt => Play.Find<Graphic>("SkipLabel").color;
    static Boss Boss => Play.Find<Boss>("Boss");

    static void ToBossFight()
    {
        Play.Start(1);
        SceneLoader.Instance.LoadScene(SceneKey.BossFight);
        Play.Until(() => Play.Scene == "BossFight", 1);
    }

    static void Skip()
    {
        Play.Key(KeyCode.A);
        Engine.RunSeconds(0.5f);
        Assert.Equal(Color.white, Prompt);
        Play.Key(KeyCode.Space);
    }

    [Fact]
    public void CutscenesPauseTheMusicAndMoveOnWhenSkippedOrOver()
    {
        Play.ToGameplay(0);
        Assert.False(Play.Music.isPlaying);
        Play.Key(KeyCode.Space);
        Engine.RunSeconds(0.1f);
        // Space alone, with no prompt shown, does not skip.
        Assert.Equal("Gameplay0", Play.Scene);
        Play.Key(KeyCode.A);
        Engine.RunSeconds(2);
        Assert.Equal(Color.white, Prompt);
        Engine.RunSeconds(1);
        // The prompt stays white for 2 s after a key and has begun to fade by 3 s.
        Assert.True(Prompt.a < 1);
        Skip();
        Assert.True(Play.Music.isPlaying);
        // Skipping the intro saves level 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Play.Until(() => Play.Scene == "Gameplay1" && !Play.Loading, 4);

        Play.Teleport(0, -25);
        Play.Until(() => Play.Scene == "BossCut1", 1);
        Engine.Frame();
        // Music pauses during the boss cutscene and resumes when BossFight starts after the
        // cutscene length.
        Assert.False(Play.Music.isPlaying);
        Play.Until(() => Play.Scene == "BossFight", Scenes.CutsceneLength + 0.5f);
        Assert.True(Play.Music.isPlaying);

        Play.Find<EnemyHealth>("Boss").TakeDamage(1000);
        // Killing the boss moves to BossCut2 within 6 frames.
        Play.Until(() => Play.Scene == "BossCut2", 0.1f);
        Engine.Frame();
        Assert.False(Play.Music.isPlaying);
        Skip();
        Play.Until(() => Play.Scene == "Titels", 0.1f);
        Assert.True(Play.Music.isPlaying);
    }

    [Fact]
    public void BossStrikesSummonsDodgesAndDies()
    {
        ToBossFight();
        var boss = Boss;
        var player = Play.Player;
        Play.Until(() => Vector3.Distance(boss.transform.position, player.transform.position) <= boss.StrikeDistance, 6);
        // The boss approaches to strike range within 6 s and faces the player within 10°.
        Assert.True(Vector3.Angle(boss.transform.forward, player.transform.position - boss.transform.position) < 10);
        var damageBox = boss.damageBox.gameObject;
        Assert.False(damageBox.activeSelf);
        Play.Until(() => damageBox.activeSelf, 2);
        Engine.Frame();
        Assert.Equal(85f, player.health.health);
        Play.Until(() => !damageBox.activeSelf, 1);
        // One activation of the damage box takes 15 health, only once however long it stays on.
        Assert.Equal(85f, player.health.health);

        Play.Teleport(0, -30);
        Play.Until(() => GameObject.Find("Wolf(Clone)"), 12);
        var wolf = GameObject.Find("Wolf(Clone)");
        // With the player far off at (0, −30), the wolf comes from (−15, 0, 30) and is hunting at
        // once, closing more than 1.5 units in 0.5 s.
        Assert.Equal(new Vector3(-15, 0, 30), wolf.transform.position);
        Assert.True(wolf.GetComponent<Enemy>().movement.triggered);
        float distance = Vector3.Distance(wolf.transform.position, player.transform.position);
        Engine.RunSeconds(0.5f);
        Assert.True(Vector3.Distance(wolf.transform.position, player.transform.position) < distance - 1.5f);

        var health = boss.GetComponent<EnemyHealth>();
        health.TakeDamage(50);
        Engine.RunSeconds(1.1f);
        // 50 damage leaves the boss bar 500 wide.
        Assert.Equal(500f, Play.Find<RectTransform>("BossBar").sizeDelta.x);

        boss.DodgeProbMin = boss.DodgeProbMax = 1;
        var before = boss.transform.position;
        Play.Key(KeyCode.Mouse0);
        Engine.Frame();
        // With both dodge chances at 1, a click makes the boss dodge 3 units in one frame.
        Assert.Equal(3f, Vector3.Distance(before, boss.transform.position), 2);
        Assert.Equal(1, Play.Count("sound: one-shot Dodge at 1.00"));

        health.TakeDamage(50);
        Assert.Equal(1, Play.Count("sound: one-shot BossDie at 1.00"));
        // The second 50 kills the boss, plays BossDie once and moves to BossCut2.
        Play.Until(() => Play.Scene == "BossCut2", 0.1f);
    }

    [Fact]
    public void AWoundedBossTunesByTheMinEnds()
    {
        ToBossFight();
        var boss = Boss;
        boss.DodgeProbMin = 1;
        boss.DodgeProbMax = 0;
        Play.Key(KeyCode.Mouse0);
        // SafeDistance is 14 at full health and 12 at half.
        Assert.Equal(14f, boss.SafeDistance);
        boss.GetComponent<EnemyHealth>().TakeDamage(50);
        Engine.Frame();
        Assert.Equal(0.5f, boss.hpPercent);
        Assert.Equal(12f, boss.SafeDistance);
        boss.GetComponent<EnemyHealth>().TakeDamage(49.5f);
        // The 0.7 s lets the first swing finish before the second click.
        Engine.RunSeconds(0.7f);
        Play.Key(KeyCode.Mouse0);
        Engine.Frame();
        // With DodgeProbMin 1 and DodgeProbMax 0, the single dodge is expected from the click on
        // the nearly dead boss.
        Assert.Equal(1, Play.Count("sound: one-shot Dodge at 1.00"));
    }

    [Fact]
    public void FarthestSpawnPointWinsAndTiesGoToTheFirst()
    {
        ToBossFight();
        var spawner = Play.Find<WolfSpawner>("WolfSpawner");
        Play.Player.transform.position = new Vector3(0, 0, 15);
        // From (0, 0, 15) both points are about 21.2 away, a tie that goes to (−15, 0, 0); from
        // (14, 0, 0) they are 29 and about 41.7 away, so (−15, 0, 30) wins.
        Assert.Equal(new Vector3(-15, 0, 0), spawner.FarPoint().position);
        Play.Player.transform.position = new Vector3(14, 0, 0);
        Assert.Equal(new Vector3(-15, 0, 30), spawner.FarPoint().position);
        // Input 1 maps to Attack1; 2 and 7 map to Attack2.
        Assert.Equal(("Attack1", "Attack2", "Attack2"), (Boss._AttackDistribution(1), Boss._AttackDistribution(2), Boss._AttackDistribution(7)));
    }

    [Fact]
    public void StrikeCountStaysInItsBoundsAndTheComboEndsWhenThePlayerStepsAway()
    {
        ToBossFight();
        var boss = Boss;
        boss.StrikesAmountMin = 1;
        boss.StrikesAmountMax = 2;
        // Raised health keeps the player alive through the long wait.
        Play.Player.health.maxHealth = Play.Player.health.health = 1000;
        var label = boss.stateText;
        var counts = new HashSet<string>();
        Play.Until(() =>
        {
            // The state label shows the combo as (strike/total), and the total is collected.
            var m = Regex.Match(label.text, @"\((\d)/(\d)\)");
            if (m.Success) counts.Add(m.Groups[2].Value);
            return label.text.EndsWith("(1/2)");
        }, 20);
        // Every total seen lies in the set of 1 and 2; the wait ends at the first (1/2).
        Assert.Subset(new HashSet<string> { "1", "2" }, counts);
        Play.Teleport(0, -5);
        int swings = Play.Count("sound: one-shot BossSwing at 1.00");
        Engine.RunSeconds(1.5f);
        Assert.DoesNotContain("(2/2)", label.text);
        // Stepping away after the first of two strikes ends the combo: no (2/2) and no further
        // BossSwing.
        Assert.Equal(swings, Play.Count("sound: one-shot BossSwing at 1.00"));
    }

    [Fact]
    public void CreditsScrollAndSpaceReturnsToTheMenu()
    {
        Play.Start();
        SceneManager.LoadScene("Titels");
        Engine.Frame();
        var credits = GameObject.Find("Credits").transform;
        Engine.RunSeconds(1);
        // After a second the credits have moved to a y of about 400.
        Assert.Equal(400f, credits.localPosition.y, 0);
        Play.Key(KeyCode.Space);
        // Space alone does not leave the credits.
        Assert.Equal("Titels", Play.Scene);
        Skip();
        Play.Until(() => Play.Scene == "MainMenu", 1);
    }
}
