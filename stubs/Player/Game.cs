// The host example: does the Unity player's part. It sets up the application, registers the game's
// scenes and prefabs with the engine stand-in, loads the first scene and turns commands into frames,
// touches, mouse clicks and keys.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    public static void Setup(string dataDirectory, bool android, string firstScene = "Splash")
    {
        Engine.Reset();
        Application.version = "1.0.0";
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Directory.CreateDirectory(dataDirectory);
        Application.persistentDataPath = Path.GetFullPath(dataDirectory) + Path.DirectorySeparatorChar;
        MenuScenes.Register();
        StageScenes.Register();
        SceneManager.LoadScene(firstScene);
        Engine.Step();
    }

    /// <summary>Runs one command line; returns what it prints (null for quit).</summary>
    public static string Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        switch (words[0])
        {
            case "tap":
            case "click":
                if (!Point(words, 1, out Vector3 screen)) return "no object: " + string.Join(" ", words, 1, words.Length - 1);
                if (words[0] == "tap") Tap(screen); else Click(screen);
                return "";
            case "drag":
                if (words.Length != 4 || !Point(words[..2], 1, out Vector3 from)) return "usage: drag PATH DX DY";
                Drag(from, Number(words[2]), Number(words[3]));
                return "";
            case "key":
                if (words.Length != 2 || words[1] != "escape") return "usage: key escape";
                Engine.Key(KeyCode.Escape);
                Engine.Step();
                return "";
            case "wait":
                if (words.Length != 2) return "usage: wait SECONDS";
                Wait(Number(words[1]));
                return "";
            case "show":
                return Show();
            case "quit":
                return null;
            default:
                return "unknown command: " + words[0];
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// The wait is counted as 60 engine frames per second, stepped at once rather than in real
    /// time.
    /// </summary>
    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Step();
    }

    // 화면 좌표: 월드 좌표 X Y, 또는 오브젝트 경로
    static bool Point(string[] words, int start, out Vector3 screen)
    {
        screen = Vector3.zero;
        Vector3 world;
        if (words.Length == start + 2 && float.TryParse(words[start], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(words[start + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            world = new Vector3(x, y, 0f);
        else
        {
            var target = Find(string.Join(" ", words, start, words.Length - start));
            if (target == null) return false;
            world = target.transform.position;
        }
        screen = Camera.main.WorldToScreenPoint(world);
        return true;
    }

    public static void Tap(Vector3 screen)
    {
        Engine.Touch(TouchPhase.Began, screen);
        Engine.Step();
        Engine.Touch(TouchPhase.Ended, screen);
        Engine.Step();
    }

    public static void Click(Vector3 screen)
    {
        Engine.Mouse(true, true, false, screen);
        Engine.Step();
        Engine.Mouse(false, false, true, screen);
        Engine.Step();
    }

    public static void Drag(Vector3 screen, float dx, float dy)
    {
        Engine.Touch(TouchPhase.Began, screen);
        Engine.Step();
        const int moves = 10;
        for (int i = 1; i <= moves; i++)
        {
            Engine.Touch(TouchPhase.Moved, screen + new Vector3(dx * i / moves, dy * i / moves, 0f));
            Engine.Step();
        }
        Engine.Touch(TouchPhase.Ended, screen + new Vector3(dx, dy, 0f));
        Engine.Step();
    }

    /// <summary>An active object by path: names from any object of the loaded scene, '/'-separated; a number takes that child.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (var root in Engine.Roots)
        {
            var found = Search(root, parts);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject Search(GameObject go, string[] parts)
    {
        if (!go.activeSelf) return null;
        if (Matches(go, parts[0]))
        {
            var found = Follow(go, parts, 1);
            if (found != null) return found;
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            var found = Search(go.transform.GetChild(i).gameObject, parts);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject Follow(GameObject go, string[] parts, int index)
    {
        if (index == parts.Length) return go;
        var t = go.transform;
        if (int.TryParse(parts[index], out int n))
            return n < t.childCount && t.GetChild(n).gameObject.activeSelf ? Follow(t.GetChild(n).gameObject, parts, index + 1) : null;
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i).gameObject;
            if (child.activeSelf && Matches(child, parts[index]))
            {
                var found = Follow(child, parts, index + 1);
                if (found != null) return found;
            }
        }
        return null;
    }

    static bool Matches(GameObject go, string name) => go.name == name || go.name == name + "(Clone)";

    /// <summary>The screen as text: every active object, indented by depth, with its world x, y and its text.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        foreach (var root in Engine.Roots) Show(root, 0, text);
        return text.ToString().TrimEnd('\n');
    }

    static void Show(GameObject go, int depth, StringBuilder text)
    {
        if (!go.activeSelf) return;
        Vector3 p = go.transform.position;
        text.Append(new string(' ', depth * 2)).Append(go.name)
            .Append(string.Format(CultureInfo.InvariantCulture, " {0:0.00} {1:0.00}", Math.Round(p.x, 2) + 0.0, Math.Round(p.y, 2) + 0.0));
        string label = go.GetComponent<TextMesh>()?.text ?? go.GetComponent<UnityEngine.UI.Text>()?.text;
        if (!string.IsNullOrEmpty(label)) text.Append(" \"").Append(label.Replace("\n", "\\n")).Append('"');
        text.Append('\n');
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1, text);
    }
}
