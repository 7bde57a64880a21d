// The start of the game: builds the main scene as the engine would load it (objects, names,
// prefabs, the buttons' wiring), then reads one command a line, runs a frame and prints the
// texts on screen. Its argument, if any, is the ranking server's address.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main(string[] args)
    {
        // Build gets the first argument or an empty string; ConnectManager2 reads an empty address
        // as offline.
        Console.WriteLine(Scene.Build(args.Length > 0 ? args[0] : string.Empty));
        string line;
        // The loop ends at end of input, where ReadLine gives null, or at a line that trims to
        // "quit". Every other line, blank ones too, gives one Command result.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Scene.Command(line));
        }
    }
}

public static class Scene
{
    public static string Build(string serverAddress)
    {
        // Clearing first means a second Build starts from no objects and no coroutines, not on top
        // of the old scene.
        Engine.Clear();
        Make("Root").AddComponent<Root>();
        var rootCanvas = Make("RootCanvas");
        rootCanvas.AddComponent<RootCanvasManager>();
        Make("Waku2", rootCanvas).AddComponent<Image>();
        Make("TargetPoint2", rootCanvas).AddComponent<Image>();
        // The message label hangs under RootCanvas, which is never destroyed, so network messages
        // stay visible while CanvasManager swaps canvases.
        Make("MessageManager").AddComponent<MessageManager>().MessageText = Label("MessageText", rootCanvas, string.Empty);
        Make("HttpQuery").AddComponent<HttpQuery>();
        // With an empty address, ConnectManager2.Start queues no ranking request, but its Process
        // coroutine still runs, so requests queued later are still sent.
        Make("ConnectManager2").AddComponent<ConnectManager2>().ServerAdress = serverAddress;

        // Prefabs sit under an inactive holder: never shown themselves, copied by CanvasManager.
        var prefabs = Make("Prefabs");
        // The holder is inactive, so every child is inactive in hierarchy. AddComponent calls no
        // Awake on them, and FindObjectOfType, GameObject.Find and Screen all pass them over. Only
        // the copies Instantiate puts at the scene root are live.
        prefabs.SetActive(false);
        var main = Make("MainCanvas", prefabs);
        main.AddComponent<MainCanvasManager>();
        Label("ScoreText", main, string.Empty);
        Make("SettingButton", main).AddComponent<Image>();
        var ready = Make("ReadyPanel", main);
        ready.AddComponent<Image>();
        Label("TextA", ready, "READY");
        Label("TextB", ready, "Tap to push the man down the run-up.");
        // Label sets the English text at once, so the screen shows English until LocalizeText
        // switches it.
        Localized("TextC", ready, "Jump as far as you can!", "できるだけ遠くへ跳ぼう！");
        var startButton = Make("StartButton", ready);
        startButton.AddComponent<Image>();
        startButton.AddComponent<JustRotate>();

        var setting = Make("SettingCanvas", prefabs);
        setting.AddComponent<SettingCanvasManager>();
        Make("ShadowSlider", setting).AddComponent<Slider>();
        Make("GrassSlider", setting).AddComponent<Slider>();

        var name = Make("NameCanvas", prefabs);
        name.AddComponent<NameCanvasManager>();
        Label("Name", name, string.Empty);
        Localized("InfoText", name, "Your name", "名前");
        Label("InputText", name, string.Empty);

        var ranking = Make("RankingCanvas", prefabs);
        ranking.AddComponent<RankingCanvasManager>();
        Label("RankingText", ranking, string.Empty);
        Make("Scrollbar", ranking).AddComponent<Scrollbar>();

        var result = Make("ResultCanvas", prefabs);
        result.AddComponent<ResultCanvasManager>();
        Localized("InfoText", result, "Result", "結果");
        foreach (var text in new[] { "ScoreText", "ScoreTextA", "ScoreTextB", "ScoreTextC", "ScoreTextD", "RankText" })
        {
            Label(text, result, string.Empty);
        }
        // CanvasManager picks a prefab by (int)Canvases, so this array must follow the enum's
        // order: MainCanvas 0 is main, and ResultCanvas 4 is result.
        Make("CanvasManager").AddComponent<CanvasManager>().Prefabs = new[] { main, setting, name, ranking, result };

        var man = Make("Man");
        man.transform.position = new Vector3(0, 0, -25);
        // A kinematic body takes no physics step, so the Man does not fall; only the ragdoll's
        // Bip01 does.
        man.AddComponent<Rigidbody>().isKinematic = true;
        man.AddComponent<Collider>();
        man.AddComponent<Animator>();
        Make("baseMale", man).AddComponent<SkinnedMeshRenderer>();
        var rag = Make("Rag", man);
        // While Rag is inactive, Bip01's Rigidbody is not found by FindObjectsOfType, so it gets
        // no physics steps and cannot land.
        rag.SetActive(false);
        var bip01 = Make("Bip01", rag);
        // Under the Man at (0, 0, -25), Bip01 sits at (0, 1, -25). Once Rag is active it falls,
        // and the frame its y reaches 0 counts as the landing.
        bip01.transform.localPosition = new Vector3(0, 1, 0);
        bip01.AddComponent<Rigidbody>().mass = 3;
        // LandingTrigger must share Bip01's object: a landing body calls OnCollisionEnter only on
        // the MonoBehaviours of its own object.
        bip01.AddComponent<LandingTrigger>();
        var manManager = man.AddComponent<ManManager>();
        manManager.Rag = rag;
        manManager.Bip01 = bip01;

        var jit = Make("Jit");
        // MainCam is a child of Jit, so the shake JitterMotion gives Jit moves the camera too.
        jit.transform.position = new Vector3(0, 3, -30);
        jit.AddComponent<JitterMotion>();
        Make("MainCam", jit).AddComponent<Camera>();
        Make("Hibana").AddComponent<ParticleSystem>();
        Make("Directional light").AddComponent<Light>();
        Make("Terrain").AddComponent<Terrain>();
        var sceneManager = Make("MainSceneManager");
        sceneManager.AddComponent<AudioSource>();
        sceneManager.AddComponent<MainSceneManager>();

        // This first frame runs every script's Start before the opening screen prints, including
        // ConnectManager2's, which starts its queue coroutine.
        Engine.Frame();
        return Screen();
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var made = new GameObject(name);
        // A null parent converts to false, so the object stays at the scene root.
        if (parent)
        {
            made.transform.parent = parent.transform;
        }
        return made;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Localized(string name, GameObject parent, string en, string jp)
    {
        var localize = Label(name, parent, en).gameObject.AddComponent<LocalizeText>();
        localize.EnStr = en;
        localize.JpStr = jp;
    }

    /// <summary>
    /// Runs one command as the scene's buttons would, then a frame (or the frames of "wait").
    /// </summary>
    public static string Command(string line)
    {
        // Splitting into at most two parts keeps spaces in the argument: "input big jump" gives
        // the command "input" and the argument "big jump".
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var arg = words.Length > 1 ? words[1] : string.Empty;
        string said;
        try
        {
            // Number throws FormatException on a bad or empty argument, so "shadow x" or a bare
            // "grass" answers "(shadow takes a number)" or "(grass takes a number)", and a frame
            // still runs.
            said = Do(words[0], arg);
        }
        catch (FormatException)
        {
            said = "(" + words[0] + " takes a number)";
        }
        // "wait" already ran its frames inside Engine.Run, so it gets no extra one.
        if (words[0] != "wait")
        {
            Engine.Frame();
        }
        // Null means the command succeeded silently, and only the screen is returned.
        return said == null ? Screen() : said + "\n" + Screen();
    }

    static string Do(string command, string arg)
    {
        switch (command)
        {
            case "start":
                return Tap("StartButton", () => Object.FindObjectOfType<MainCanvasManager>().StartClick());
            case "tap":
                // A bare "tap" uses speed 2, while "tap 5" uses 5. The speed is set only while the
                // main canvas is shown.
                var speed = arg == string.Empty ? 2f : Number(arg);
                return On<MainCanvasManager>(m => MainSceneManager.Ins.Speed = speed);
            case "settings":
                return Tap("SettingButton", () => CanvasManager.Ins.SetNextCanvas(Canvases.SettingCanvas));
            case "back":
                // The settings canvas is checked first and leads back to the main canvas. The name
                // and ranking canvases lead back to the result canvas.
                if (Object.FindObjectOfType<SettingCanvasManager>())
                {
                    CanvasManager.Ins.SetNextCanvas(Canvases.MainCanvas);
                    return null;
                }
                if (Object.FindObjectOfType<NameCanvasManager>() || Object.FindObjectOfType<RankingCanvasManager>())
                {
                    CanvasManager.Ins.SetNextCanvas(Canvases.ResultCanvas);
                    return null;
                }
                return "(nothing to go back to)";
            case "shadow":
                var shadow = Number(arg);
                // The assignment moves the slider and passes the new value on, as a drag would:
                // "shadow 0" sets the slider to 0 and calls ChangeShadow(0).
                return On<SettingCanvasManager>(s => s.ChangeShadow(s.ShadowSlider.value = shadow));
            case "grass":
                var grass = Number(arg);
                return On<SettingCanvasManager>(s => s.ChangeGrass(s.GrassSlider.value = grass));
            case "names":
                return On<ResultCanvasManager>(r => CanvasManager.Ins.SetNextCanvas(Canvases.NameCanvas));
            case "ranking":
                return On<ResultCanvasManager>(r => CanvasManager.Ins.SetNextCanvas(Canvases.RankingCanvas));
            case "input":
                return On<NameCanvasManager>(n => n.InputText.text = arg);
            case "send":
                return On<NameCanvasManager>(n => n.SendName());
            case "lang":
                // Only "jp" passes false; "en", an empty argument or anything else passes true.
                return On<RankingCanvasManager>(r => r.SetLanguage(arg != "jp"));
            case "reset":
                return On<RankingCanvasManager>(r => r.GuidClear());
            case "scroll":
                var value = Number(arg);
                return On<RankingCanvasManager>(r => r.scrollBar.value = value);
            case "wait":
                // Frames are 0.02 s, so "wait 1" runs 50 frames. The half-frame margin in Run
                // keeps float drift from adding a 51st.
                Engine.Run(Number(arg));
                return null;
            case "look":
                // Find returns the first active object of that name, so "look Bip01" says not on
                // screen while Rag is inactive.
                var seen = GameObject.Find(arg);
                if (!seen)
                {
                    return "(no " + arg + " on screen)";
                }
                var body = seen.rigidbody ? " velocity " + seen.rigidbody.velocity : string.Empty;
                return arg + " position " + seen.transform.position + " rotation " + seen.transform.eulerAngles + body;
            default:
                return "(commands: start, tap [N], settings, back, shadow 0|1, grass 0|1, names, ranking, input TEXT, "
                    + "send, lang en|jp, reset, scroll 0..1, wait SECONDS, look NAME, quit)";
        }
    }

    static float Number(string text)
    {
        // InvariantCulture makes "0.5" parse the same on every system locale, while "0,5" throws
        // FormatException.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static string On<T>(Action<T> action) where T : MonoBehaviour
    {
        // FindObjectOfType skips inactive objects, so finding T means the live copy of its canvas
        // is shown, not the prefab.
        var shown = Object.FindObjectOfType<T>();
        if (!shown)
        {
            return "(not on this screen)";
        }
        action(shown);
        return null;
    }

    /// <summary>
    /// A tap on a shown button, refused where a raycast filter on it or above it refuses it.
    /// </summary>
    static string Tap(string button, Action click)
    {
        var target = GameObject.Find(button);
        if (!target)
        {
            return "(not on this screen)";
        }
        // The walk goes from the button up to its root, so a refusing filter on any ancestor
        // blocks the tap. IgnoreRaycast is one such filter.
        for (var t = target.transform; t; t = t.parent)
        {
            var filter = t.GetComponent<ICanvasRaycastFilter>();
            if (filter != null && !filter.IsRaycastLocationValid(new Vector2(), null))
            {
                return "(tap refused)";
            }
        }
        click();
        return null;
    }

    public static string Screen()
    {
        var screen = new StringBuilder();
        // Disabled Texts and Texts with empty text are left out, so cleared labels vanish from the
        // printout.
        foreach (var text in Object.FindObjectsOfType<Text>())
        {
            if (text.enabled && text.text != string.Empty)
            {
                screen.AppendLine(text.name + ": " + text.text);
            }
        }
        // Sliders are printed whatever their value, 0 included.
        foreach (var slider in Object.FindObjectsOfType<Slider>())
        {
            screen.AppendLine(slider.name + ": " + slider.value);
        }
        // TrimEnd drops the final newline, and a screen with nothing to show gives an empty
        // string.
        return screen.ToString().TrimEnd();
    }
}
