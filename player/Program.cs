// The player: does the host's part for the app's scripts. It loads the scene list, boots the
// first scene and reads typed commands (one a line, from standard input or the file named by
// the first argument) that stand for what a person or the phone's native code does.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Player
{
    public const string FirstScene = "Bootstrap";

    /// <summary>Puts the scenes of player/Scenes in the engine's scene list.</summary>
    public static void LoadScenes()
    {
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Scenes"), "*.scene"))
            Host.Scenes[Path.GetFileNameWithoutExtension(file)] = File.ReadAllText(file);
    }

    public static void Main(string[] args)
    {
        LoadScenes();
        Host.Boot(FirstScene);
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!Host.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (args.Length > 0 || Console.IsInputRedirected) Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
    }

    /// <summary>Runs one command.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames": Host.Frames(int.Parse(words[1])); break;
            case "wait": Host.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "click": Host.Frame(); Click(words[1], words.Length > 2 ? words[2] : null); Host.Frame(); break;
            case "type": Shown(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : ""; break;
            case "slide": Shown(words[1]).GetComponent<Slider>().value = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture); Host.Frame(); break;
            case "toggle": Shown(words[1]).GetComponent<Toggle>().isOn = words[2] == "on"; Host.Frame(); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); Host.Frame(); break;
            case "tap":
                Physics.Target = Shown(words[1]);
                Input.AddTouch(new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Began });
                Host.Frame();
                Input.AddTouch(new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Ended });
                Host.Frame();
                Physics.Target = null;
                break;
            case "swipe": Swipe(words[1] == "left" ? -1 : 1); break;
            case "drag":
                string[] d = words[2].Split(' ');
                Drag(words[1], float.Parse(d[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "send":
                Find(words[1]).SendMessage(words[2].Split(' ')[0], words[2].Contains(' ') ? words[2].Substring(words[2].IndexOf(' ') + 1) : null);
                Host.Frame();
                break;
            case "network": Environment.SetEnvironmentVariable("GAME_OFFLINE", words[1] == "off" ? "1" : null); break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static GameObject Find(string path)
    {
        return Host.Find(path) ?? throw new ArgumentException("no object " + path);
    }

    static GameObject Shown(string path)
    {
        GameObject go = Find(path);
        if (!go.activeInHierarchy) throw new ArgumentException(path + " is not shown");
        return go;
    }

    /// <summary>A Button's onClick, else the public method that the scene's inspector wires:
    /// OBJECT.Method, with the one argument the inspector gives it: OBJECT.Method ARG (a number,
    /// true/false or text; a GameObject's own SetActive too).</summary>
    static void Click(string target, string arg = null)
    {
        int slash = target.LastIndexOf('/'), dot = target.LastIndexOf('.');
        if (dot > slash)
        {
            string method = target.Substring(dot + 1);
            // SetActive may show an object that is hidden; the one it hangs under must be shown.
            GameObject go = method == "SetActive" ? Find(target.Substring(0, dot)) : Shown(target.Substring(0, dot));
            if (go.transform.parent != null && !go.transform.parent.gameObject.activeInHierarchy) throw new ArgumentException(target + " is not shown");
            foreach (object o in go.GetComponents<MonoBehaviour>().Prepend<object>(go))
                foreach (var m in o.GetType().GetMethods().Where(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1)))
                {
                    var p = m.GetParameters();
                    Handle(() => m.Invoke(o, p.Length == 0 ? null : new[] { Convert.ChangeType(arg, p[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) }));
                    return;
                }
            throw new ArgumentException("no method " + method + " on " + go.name);
        }
        Button button = Shown(target).GetComponent<Button>();
        if (button == null) throw new ArgumentException(target + " is not a button");
        if (!button.interactable || !button.enabled) { Console.WriteLine(target + " does not respond"); return; }
        Handle(button.onClick.Invoke);
    }

    /// <summary>Runs a script's handler as the engine does: an exception is logged, not thrown.</summary>
    static void Handle(Action handler)
    {
        try { handler(); }
        catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>A finger dragging OBJECT by (DX, DY) screen points (y up), a frame per step of at
    /// most 30 points: begin, drag and end events to the first object, from OBJECT up, that takes
    /// drags (as Unity's event system sends them).</summary>
    static void Drag(string path, float dx, float dy)
    {
        Transform t = Shown(path).transform;
        while (t != null && t.GetComponent<UnityEngine.EventSystems.IDragHandler>() == null) t = t.parent;
        if (t == null) throw new ArgumentException(path + " takes no drags");
        GameObject go = t.gameObject;
        Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
        int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 30f));
        foreach (var h in go.GetComponents<UnityEngine.EventSystems.IBeginDragHandler>()) h.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData { position = start });
        Host.Frame();
        Vector2 at = start;
        for (int i = 1; i <= steps; i++)
        {
            at = new Vector2(start.x + dx * i / steps, start.y + dy * i / steps);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IDragHandler>()) h.OnDrag(new UnityEngine.EventSystems.PointerEventData { position = at });
            Host.Frame();
        }
        foreach (var h in go.GetComponents<UnityEngine.EventSystems.IEndDragHandler>()) h.OnEndDrag(new UnityEngine.EventSystems.PointerEventData { position = at });
        Host.Frame();
    }

    /// <summary>A finger moving across the screen: touches for the scripts that read them.</summary>
    static void Swipe(int direction)
    {
        Input.AddTouch(new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Began });
        Host.Frame();
        for (int i = 0; i < 5; i++)
        {
            Input.AddTouch(new Touch { position = new Vector2(Screen.width / 2 + direction * 60 * (i + 1), Screen.height / 2), deltaPosition = new Vector2(direction * 60, 0), phase = TouchPhase.Moved });
            Host.Frame();
        }
        Input.AddTouch(new Touch { position = new Vector2(Screen.width / 2 + direction * 300, Screen.height / 2), phase = TouchPhase.Ended });
        Host.Frame();
    }

    /// <summary>Prints the open panels (under UIRoot) with their texts, then the other shown
    /// objects that a script switches on and off (plain objects: tips, masks, faces).</summary>
    public static void Show()
    {
        Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", t=" + Time.time.ToString("F2"));
        GameObject root = GameObject.Find("UIRoot");
        for (int i = 0; root != null && i < root.transform.childCount; i++)
        {
            Transform panel = root.transform.GetChild(i);
            if (!panel.gameObject.activeInHierarchy) continue;
            var texts = panel.GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => t.name + "=\"" + t.text + "\"")
                .Concat(panel.GetComponentsInChildren<InputField>().Select(f => f.name + "=[" + f.text + "]"))
                .Concat(panel.GetComponentsInChildren<Toggle>().Select(t => t.name + "=" + (t.isOn ? "on" : "off")));
            Console.WriteLine("  " + panel.name + (texts.Any() ? ": " + string.Join(", ", texts) : ""));
        }
        var shown = Host.Roots().SelectMany(g => g.GetComponentsInChildren<Transform>())
            .Where(t => t.childCount == 0 && t.parent != null && !Under(t, root) && t.gameObject.GetComponents<Component>().All(c => c is Transform || c.GetType().Assembly != typeof(Transform).Assembly))
            .Select(t => t.name);
        Console.WriteLine("  shown: " + string.Join(", ", shown));
    }

    static bool Under(Transform t, GameObject root)
    {
        for (; t != null; t = t.parent) if (root != null && t.gameObject == root) return true;
        return false;
    }
}
