using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The program's start: registers the scenes, loads "Main" and takes typed commands until quit or
/// the end of input. Time passes only while a command plays frames, 60 a second.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            Console.Write(Run(line));
        }
    }

    /// <summary>
    /// Registers the scenes and loads "Main" in a first frame, with a fixed random seed so that
    /// a run is repeatable.
    /// </summary>
    public static void Start()
    {
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        SceneManager.LoadScene("Main");
        Engine.Frame();
    }

    /// <summary>
    /// Runs one command and returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        switch (words[0])
        {
            case "wait":
                float seconds;
                if (words.Length < 2 || !float.TryParse(words[1], out seconds))
                {
                    return "wait SECONDS\n";
                }
                Engine.Play(seconds);
                return "";
            case "tap":
                Engine.Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
                Engine.Frame();
                Engine.Frame();
                return "";
            case "click":
                return Click(words);
            case "look":
                return Look();
            default:
                return "commands: wait SECONDS, tap, click METHOD [ARG] [N], look, quit\n";
        }
    }

    static bool Matches(Button b, string method)
    {
        KeyValuePair<Component, string> wired;
        if (Build.Wired.TryGetValue(b, out wired))
        {
            return wired.Value == method;
        }
        for (int i = 0; i < b.onClick.GetPersistentEventCount(); i++)
        {
            if (b.onClick.GetPersistentMethodName(i) == method)
            {
                return true;
            }
        }
        return false;
    }

    static bool TakesArgument(Button b)
    {
        KeyValuePair<Component, string> wired;
        return Build.Wired.TryGetValue(b, out wired) && wired.Key.GetType().GetMethod(wired.Value).GetParameters().Length == 1;
    }

    /// <summary>
    /// Presses the active button wired to that method; the number after the argument, if any,
    /// picks one where several have it, in the order the screen shows them.
    /// </summary>
    static string Click(string[] words)
    {
        if (words.Length < 2)
        {
            return "click METHOD [ARG] [N]\n";
        }
        List<Button> buttons = Shown<Button>().Where(b => b.isActiveAndEnabled && Matches(b, words[1])).ToList();
        if (buttons.Count == 0)
        {
            return "no button for " + words[1] + " on the screen\n";
        }
        int next = 2;
        string arg = null;
        if (TakesArgument(buttons[0]) && words.Length > next)
        {
            arg = words[next++];
        }
        int pick = 1;
        if (words.Length > next && !int.TryParse(words[next], out pick))
        {
            return "click METHOD [ARG] [N]\n";
        }
        if (pick < 1 || pick > buttons.Count)
        {
            return "there are " + buttons.Count + " buttons for " + words[1] + "\n";
        }
        Build.PendingArg = arg;
        try
        {
            buttons[pick - 1].onClick.Invoke();
        }
        catch (Exception e) when (e is FormatException || e is OverflowException)
        {
            // The argument didn't parse to the method's parameter; the method wasn't called.
            return "click METHOD [ARG] [N]\n";
        }
        return "";
    }

    /// <summary>
    /// The components of the active objects, in the order the screen shows them.
    /// </summary>
    static List<T> Shown<T>() where T : Component
    {
        List<T> list = new List<T>();
        foreach (GameObject root in Engine.Objects().Where(o => o.transform.parent == null))
        {
            Collect(root, list);
        }
        return list;
    }

    static void Collect<T>(GameObject go, List<T> list) where T : Component
    {
        if (!go.activeSelf)
        {
            return;
        }
        T c = go.GetComponent<T>();
        if (c != null)
        {
            list.Add(c);
        }
        foreach (Transform child in go.transform)
        {
            Collect(child.gameObject, list);
        }
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Prints the screen: the scene, the shown panels, dialogs, tap hints and on/off icons, the
    /// shown texts with their objects, and the ball with its skin.
    /// </summary>
    static string Look()
    {
        StringWriter w = new StringWriter();
        w.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (Transform t in Shown<Transform>())
        {
            string n = t.name;
            if (t.GetComponent<AniEvent>() != null || n.Contains("Panel") || n == "Toast" || n.StartsWith("TutorialFor") || t.GetComponent<FingerAni>() != null || n == "On" || n == "Off")
            {
                w.WriteLine("shown: " + Path(t));
            }
        }
        foreach (Text t in Shown<Text>())
        {
            if (t.text.Length > 0)
            {
                w.WriteLine("text: " + Path(t.transform) + " = " + t.text.Replace("\n", " "));
            }
        }
        foreach (TextMesh t in Shown<TextMesh>())
        {
            if (t.text.Length > 0)
            {
                w.WriteLine("text: " + Path(t.transform) + " = " + t.text.Replace("\n", " "));
            }
        }
        foreach (Ball ball in Shown<Ball>())
        {
            Vector3 p = ball.transform.position;
            Sprite skin = ball.BallDisplay.sprite;
            w.WriteLine(string.Format("ball: ({0:F2}, {1:F2}) {2}{3}", p.x, p.y, ball.Connected ? "hanging on " + ball.DistanceJoint.connectedBody.name : "free", skin != null ? ", skin " + skin.name : ""));
        }
        return w.ToString();
    }
}
