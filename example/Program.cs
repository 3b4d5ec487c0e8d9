using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: does what the engine would. Builds scene 0, then runs frames from typed commands, one a
/// line, and prints the screen on `show`.
/// </summary>
public static class Program
{
    static readonly Vector2 Centre = new Vector2(202.5f, 360f);
    static int soundsShown;

    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        PlayerPrefs.Load(args.Length > 0 ? args[0] : "playerprefs.txt");
        UnityEngine.Random.InitState(0);
        Scene.BuildPrefabs();
        SceneManager.AddScene(0, Scene.Build);
        SceneManager.LoadScene(0);
        Engine.LoadPending();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            int comment = line.IndexOf('#');
            string[] words = (comment >= 0 ? line.Substring(0, comment) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0) Run(words);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
            }
        }
        PlayerPrefs.Save();
        return 0;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "frames":
                for (int i = 0; i < int.Parse(w[1]) && !Engine.QuitRequested; i++) Frame(null, Centre, false);
                break;
            case "tap":
                Press(0, w.Length > 2 ? Point(w[1], w[2]) : Centre);
                break;
            case "hold":
                Press(int.Parse(w[1]), w.Length > 3 ? Point(w[2], w[3]) : Centre);
                break;
            case "key":
                Input.Set(null, Centre, false, (KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                Step(null);
                break;
            case "click":
                Button button = Find(w[1]).GetComponent<Button>();
                if (button == null) throw new ArgumentException("no button at " + w[1]);
                Frame(TouchPhase.Began, Centre, true);
                Frame(TouchPhase.Ended, Centre, true, () =>
                {
                    if (button.gameObject.activeInHierarchy && button.interactable) button.onClick.Invoke();
                });
                break;
            case "drag":
                GameObject dragged = Find(w[1]);
                ScrollRect scroll = dragged.GetComponent<ScrollRect>();
                float dx = float.Parse(w[2]);
                Frame(TouchPhase.Began, Centre, true, () =>
                {
                    foreach (IBeginDragHandler h in dragged.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(new PointerEventData(EventSystem.current));
                });
                Frame(TouchPhase.Moved, Centre, true, () =>
                {
                    scroll.content.anchoredPosition += new Vector2(dx, 0);
                    scroll.velocity = new Vector2(dx, 0);
                });
                Frame(TouchPhase.Ended, Centre, true, () =>
                {
                    foreach (IEndDragHandler h in dragged.GetComponents<IEndDragHandler>()) h.OnEndDrag(new PointerEventData(EventSystem.current));
                });
                break;
            case "type":
                InputField field = Find(w[1]).GetComponent<InputField>();
                string text = w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : "";
                Frame(null, Centre, false, () =>
                {
                    field.text = text;
                    field.onEndEdit.Invoke(text);
                });
                break;
            case "slide":
                Slider slider = Find(w[1]).GetComponent<Slider>();
                Frame(null, Centre, false, () => slider.value = float.Parse(w[2]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command " + w[0]);
                break;
        }
    }

    static Vector2 Point(string x, string y)
    {
        return new Vector2(float.Parse(x), float.Parse(y));
    }

    // A touch on the game: Began, held frames Stationary, then Ended.
    static void Press(int held, Vector2 at)
    {
        Frame(TouchPhase.Began, at, false);
        for (int i = 0; i < held; i++) Frame(TouchPhase.Stationary, at, false);
        Frame(TouchPhase.Ended, at, false);
    }

    static void Frame(TouchPhase? phase, Vector2 at, bool onUI, Action beforeUpdate = null)
    {
        Input.Set(phase, at, onUI);
        Step(beforeUpdate);
    }

    static void Step(Action beforeUpdate)
    {
        if (Engine.QuitRequested) return;
        Engine.Step(beforeUpdate);
    }

    // A scene path: root name, then child names, separated by '/'.
    static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject root in Engine.Roots())
        {
            if (root.name != parts[0]) continue;
            Transform t = root.transform;
            for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("no object at " + path);
    }

    static void Show()
    {
        Console.WriteLine("state " + GameController.currentState + " timeScale " + Time.timeScale.ToString("0.##"));
        foreach (GameObject root in Engine.Roots()) Print(root, root.name);
        PlayerObject[] players = PlayerController.instance.Players;
        Color rope = PlayerController.instance.GetComponent<LineRenderer>().material.color;
        Console.WriteLine("rope " + Vector3.Distance(players[0].transform.position, players[1].transform.position).ToString("0.0") + " colour " + rope);
        List<GroundScorer> platforms = new List<GroundScorer>(UnityEngine.Object.FindObjectsOfType<GroundScorer>());
        platforms.Sort((a, b) => a.groundID.CompareTo(b.groundID));
        Console.WriteLine("platforms " + string.Join(" ", platforms.ConvertAll(p => p.groundID)) + " sky blend " + Scene.skyboxMat.GetFloat("_Blend").ToString("0.00"));
        List<string> played = AudioController.played;
        List<string> sounds = new List<string>();
        for (int i = soundsShown; i < played.Count; i++)
        {
            int run = 1;
            while (i + 1 < played.Count && played[i + 1] == played[i]) { run++; i++; }
            sounds.Add(run > 1 ? played[i] + " x" + run : played[i]);
        }
        soundsShown = played.Count;
        Console.WriteLine("sounds: " + string.Join(", ", sounds));
    }

    static void Print(GameObject go, string path)
    {
        if (!go.activeInHierarchy) return;
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Text text) Console.WriteLine(path + ": " + text.text.Replace("\n", "\\n"));
            else if (c is Button button) Console.WriteLine(path + (button.interactable ? " [button]" : " [locked]"));
            else if (c is Slider slider) Console.WriteLine(path + " slider " + slider.value.ToString("0.##"));
            else if (c is InputField field) Console.WriteLine(path + " field " + field.text);
            else if (c is PlayerObject player)
                Console.WriteLine(path + " at (" + go.transform.position.x.ToString("0.0") + ", " + go.transform.position.y.ToString("0.0") + ")" + (player.myTurn ? " turn" : ""));
        }
        foreach (Transform child in go.transform) Print(child.gameObject, path + "/" + child.name);
    }
}
