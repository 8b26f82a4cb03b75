// Host example: it does the engine's part. It builds the scene that a Unity scene file would hold,
// runs 60 frames a second of game time on commands typed one a line, and after each command prints
// the active objects.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Build sets this to each new board; Command and the tests reach the board through it.
    /// </summary>
    public static CellsManager board;
    public static ChangeNameScript prompt;

    static void Main()
    {
        Build();
        // Line starts empty, so the first pass prints the scene as built, before any frame; the
        // loop ends when ReadLine returns null at the end of input.
        for (string line = ""; line != null; line = Console.ReadLine())
        {
            // A failed command is logged and reading goes on; GetBaseException shows the innermost
            // exception's message rather than a wrapper's.
            try { if (line != "") Command(line); }
            catch (Exception e) { Debug.LogError(e.GetBaseException().Message); }
            Print(null, "");
        }
    }

    /// <summary>
    /// T is added after SetParent, so SetParent's refresh cannot wake it; its Awake waits for the
    /// next Engine.Frame.
    /// </summary>
    static T Add<T>(string name, Component parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        return go.AddComponent<T>();
    }

    public static void Build()
    {
        Engine.scene.Clear();
        FirstAdsScript ads = Add<FirstAdsScript>("Splash", null);
        ads._main = Add<Image>("Cover", ads);
        ads._main.color = new Color(0, 0, 0, 1);
        ads.mynumber = Add<Text>("Dots", ads);
        Transform game = (ads.gamePlay = new GameObject("Game")).transform;
        // Game starts inactive, so nothing under it gets Awake until Game is activated.
        ads.gamePlay.SetActive(false);

        board = Add<CellsManager>("Board", game);
        board._myaudio = board.gameObject.AddComponent<AudioSource>();
        board._defaultSprite = new Sprite { name = "default" };
        // Build leaves EventDispatcher's listeners alone, so each call adds one more of these.
        board.RegisterListener(EventID.NeedGuide, (sender, param) => Console.WriteLine("NeedGuide " + param));
        prompt = Add<ChangeNameScript>("NamePrompt", game);
        prompt._inputName = Add<InputField>("NameField", prompt);

        GuideController guide = Add<GuideController>("Guide", game);
        guide._myhand = Add<Image>("Hand", guide).gameObject;
        guide._myhand.SetActive(false);
        guide._txtStart = Add<Text>("Start", guide);
        guide._txtStart.text = "Tap to start";
        guide._txtStart.gameObject.SetActive(false);
        guide._txtTap = Add<Text>("Tap", guide).gameObject;

        // Resources.Add takes these templates out of the scene, so they are neither printed nor
        // sent messages.
        CellScript cell = Add<CellScript>("Cell", null);
        cell.gameObject.AddComponent<Image>();
        Resources.Add("Prefabs/Cell", cell.gameObject);
        Resources.Add("Prefabs/Particle", Add<ParticleSystem>("Particle", null).gameObject);
    }

    public static void Command(string line)
    {
        // At most two parts, so the argument keeps its spaces: "name   " gives an argument of two
        // spaces.
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // Seconds become rounded frames of 1/60 s: 0.1 gives 6 frames, 0.02 gives 1.
                for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60); i > 0; i--) Engine.Frame();
                break;
            case "key":
                // The key is down for exactly one frame.
                Input.down = Enum.Parse<KeyCode>(arg);
                Engine.Frame();
                Input.down = null;
                break;
            case "name":
                // The name is submitted between frames, as if typed and confirmed.
                prompt._inputName.text = arg;
                prompt.CompleteChangeName();
                break;
            case "guide": board.PostEvent(EventID.GuideDone); break;
            case "cell": board.StartGame(int.Parse(arg)); break;
            case "clear": board.DeActiveCell(int.Parse(arg)); break;
            case "clearall": board.DeActiveAll(); break;
            case "particle": board.ActiveParticle(int.Parse(arg)); break;
            default: throw new ArgumentException("unknown command: " + line);
        }
    }

    static void Print(Transform parent, string indent)
    {
        // Recursion stops at an object whose activeSelf is false, so its whole subtree is left
        // out; each level indents two more spaces.
        foreach (GameObject go in Engine.scene.Where(go => go.transform.parent == parent && go.activeSelf))
        {
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            Console.WriteLine(indent + go.name + " " + go.transform.localPosition
                + (text != null ? " \"" + text.text + "\" alpha " + text.color.a.ToString("0.00") : "")
                + (image != null ? " " + (image.sprite?.name ?? "image") + " alpha " + image.color.a.ToString("0.00") : "")
                + (go.GetComponent<AudioSource>()?.isPlaying == true ? " audio playing" : "")
                + (go.GetComponent<ParticleSystem>()?.isStopped == false ? " playing" : ""));
            Print(go.transform, indent + "  ");
        }
    }
}
