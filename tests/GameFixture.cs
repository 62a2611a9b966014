using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyMessageSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One started game for the in-process tests (Main runs once per process): the example's own
/// scenes, a fresh prefs file holding an old player's next level, and a remote config file.
/// </summary>
public class GameFixture : IDisposable
{
    public const int FetchedAdsBeginLevel = 20;
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public float SecondsToStartScene;
    public bool OldPlayerDialogShown;

    public GameFixture()
    {
        Directory.CreateDirectory(Folder);
        string config = Path.Combine(Folder, "remote-config.json");
        File.WriteAllText(config, "{\"AdsBeginLevel\": " + FetchedAdsBeginLevel + ", \"EnableGameFailIAD\": 1}");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", config);
        Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", Path.Combine(Folder, "prefs"));
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 9);
        Debug.Logged += line => { lock (Log) { Log.Add(line); } };
        Console.SetOut(TextWriter.Null);

        Program.Start();
        Engine.Frame();
        // Main has started the SDKs; the fetch answers on another thread, as on a phone while
        // the loading screen plays.
        System.Threading.SpinWait.SpinUntil(() => LogCount("OnRemoteConfigInitFinish") > 0, 10000);
        while (Time.frameCount < 240 && Scene != "Start")
        {
            Engine.Frame();
        }
        SecondsToStartScene = Time.frameCount / 60f;
        Play(0.1f);
        OldPlayerDialogShown = Shown("BallSkinsInfoForOldPlayerDialog");
    }

    public void Dispose()
    {
        Directory.Delete(Folder, true);
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static void Play(float seconds)
    {
        Engine.Play(seconds);
    }

    public static T Find<T>() where T : Component
    {
        return Engine.Objects().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public static GameObject Object(string name)
    {
        return Engine.Objects().FirstOrDefault(o => o.name == name);
    }

    public static bool Shown(string name)
    {
        GameObject go = Object(name);
        return go != null && go.activeInHierarchy;
    }

    public static string Text(string path)
    {
        return Program.Run("look").Split('\n').Where(l => l.StartsWith("text: " + path + " = ")).Select(l => l.Substring(l.IndexOf(" = ") + 3)).FirstOrDefault();
    }

    /// <summary>
    /// Presses the button wired to the method; fails when none is on the screen.
    /// </summary>
    public static void Click(string command)
    {
        Assert.Equal("", Program.Run("click " + command));
    }

    public int LogCount(string line)
    {
        lock (Log)
        {
            return Log.Count(l => l.Contains(line));
        }
    }

    public static int Coins
    {
        get { return PlayerPrefs.GetInt("GameDataManager.Coins", 100); }
        set { PlayerPrefs.SetInt("GameDataManager.Coins", value); }
    }

    public static void OpenStart()
    {
        SceneManager.LoadScene("Start");
        Play(0.1f);
    }

    /// <summary>
    /// Opens the level from the start screen, with in-game ads off.
    /// </summary>
    public static void OpenLevel(int level)
    {
        AdsControllerInGame.Instance.Enable = false;
        PlayerPrefs.SetInt("GameDataManager.NextLevel", level);
        OpenStart();
        Click("StartLevelsMode");
        Play(0.2f);
        Assert.Equal("Game", Scene);
    }

    /// <summary>
    /// The Chinese text of an id, the stored language unless a test changes it.
    /// </summary>
    public static string Zh(string id)
    {
        return GameLanguagesManager.Instance.LanguageConfigs[SystemLanguage.Chinese][id];
    }

    public static void Win()
    {
        EventManager.instance.notify("Map.ArriveDes");
    }

    public static Ball TheBall
    {
        get { return Find<Ball>(); }
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
