using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as the example does, with its scene builders, and drives its frames.</summary>
public static class Play
{
    public static List<string> Log = new List<string>();

    public static string Scene => SceneManager.GetActiveScene().name;
    public static bool Loading => GameObject.Find("LoadingScreen(Clone)") || GameObject.Find("DeathScreen(Clone)");
    public static Player Player => Player.Instance;

    /// <summary>From the start-up scene to the main menu, with this level saved.</summary>
    public static void Start(int level = 0)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Level", level);
        UnityEngine.Random.InitState(7);
        Scenes.Start();
        Log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => Log.Add(type == LogType.Log ? text : type + ": " + text);
        Until(() => Scene == "MainMenu" && !Loading, 5);
    }

    /// <summary>Play from the main menu with this level saved, until its scene has loaded.</summary>
    public static void ToGameplay(int level)
    {
        Start(level);
        Click("Play");
        Until(() => Scene == (level == 0 ? "Gameplay0" : "Gameplay1") && !Loading, 5);
    }

    public static void Until(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds * 60 && !condition(); frame++) Engine.Frame();
        Assert.True(condition(), "not reached within " + seconds + " s; log: " + string.Join(" / ", Log.TakeLast(5)));
    }

    public static void Seconds(float seconds) => Engine.RunSeconds(seconds);
    public static void Key(KeyCode key, float seconds = 0) => Program.Hold(key, seconds);
    public static void Click(string button) => Find<Button>(button).Click();
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static int Count(string line) => Log.Count(l => l == line);
    public static AudioSource Music => Find<AudioSource>("MusicSource");

    public static void Teleport(float x, float z)
    {
        Player.transform.position = new Vector3(x, 0, z);
        Engine.Frame();
    }

    /// <summary>Active objects of that name, found one at a time by renaming them for a moment.</summary>
    public static int CountObjects(string name)
    {
        var found = new List<GameObject>();
        for (GameObject go; (go = GameObject.Find(name)); go.name = "?") found.Add(go);
        found.ForEach(go => go.name = name);
        return found.Count;
    }

    public static void NoErrors() => Assert.DoesNotContain(Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
}
