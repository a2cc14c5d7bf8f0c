// The host's part: builds the start-up scene, then runs frames for the commands read from standard
// input and prints a status line, the stand-in for the screen, after each.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Both the default and the current culture are set to invariant, so a decimal point is
        // always '.' when a status line is formatted, whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Start();
        bool quit = false;
        // The flag is checked before each line is read, so a command that makes the game quit
        // still gets its status line and then the loop ends.
        Application.quitting += () => quit = true;
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // "quit" leaves at once, without running a frame or printing a status line.
            if (words[0] == "quit") break;
            // A bad number gives FormatException, a missing word IndexOutOfRangeException, and an
            // unknown key name or object name ArgumentException. Each of these prints "?" with the
            // line and the status still follows. Any other exception is not caught here.
            try { Run(words); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line);
            }
            Console.WriteLine(Status());
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.RunSeconds(Number(w[1])); break;
            case "key": Hold(Enum.Parse<KeyCode>(w[1]), 0); break;
            case "hold": Hold(Enum.Parse<KeyCode>(w[1]), Number(w[2])); break;
            case "click": Hold(KeyCode.Mouse0, 0); break;
            case "mouse": Input.MoveMouse(Number(w[1]), Number(w[2])); Engine.Frame(); break;
            case "scroll": Input.Scroll(Number(w[1])); Engine.Frame(); break;
            case "ui": Find(w[1])?.GetComponent<Button>()?.Click(); Engine.Frame(); break;
            case "slide": Find(w[1]).GetComponent<Slider>().value = Number(w[2]); Engine.Frame(); break;
            // Simulates a pointer held on a UI element. For example, "press ResetSaves 2.5" fires
            // down, runs 2.5 seconds and fires up. The extra frame lets the release take effect
            // before the status is printed.
            case "press":
                var pointer = Find(w[1]).GetComponent<PointerEvents>();
                pointer.down.Invoke();
                Engine.RunSeconds(Number(w[2]));
                pointer.up.Invoke();
                Engine.Frame();
                break;
            default: Console.WriteLine("? " + string.Join(' ', w)); break;
        }
    }

    /// <summary>Holds a key for the given seconds, or for one frame.</summary>
    public static void Hold(KeyCode key, float seconds)
    {
        // The key stays down through every frame that runs. A time of zero or less gives exactly
        // one frame with it held.
        Input.Hold(key);
        if (seconds > 0) Engine.RunSeconds(seconds);
        else Engine.Frame();
        Input.Release(key);
    }

    /// <summary>
    /// Throwing ArgumentException here, rather than returning null, sends a missing name to the "?"
    /// branch in Main.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no " + name);

    public static string Status()
    {
        var music = GameObject.Find("MusicSource")?.GetComponent<AudioSource>();
        // The bool test on the Unity object shows "off" when there is no MusicSource, no
        // AudioSource on it, or it is not playing.
        string sound = music && music.isPlaying ? $"{music.clip?.name} at {music.volume:0.00}" : "off";
        string player = Player.Instance ? $" | health {Player.Instance.health.health:0.#} | weapon {Player.Instance.currentWeapon}" : "";
        return $"[{SceneManager.GetActiveScene().name}] music {sound}{player} | time scale {Time.timeScale:0.##} | cursor {Cursor.lockState}";
    }
}
