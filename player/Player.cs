/*
 * Drives the game from standard input. Main sets up the data folder and the Start scene, then
 * passes each line to Run, which dispatches on the first word to helpers that each imitate one
 * kind of player input. The helpers find their targets by reflection and by name in
 * GameObject.all, so they reach only objects of the scene now loaded, and Show prints those
 * objects back as text. Any exception from a command is caught in Run and printed as one "error:"
 * line, so the loop keeps reading.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The host's part: starts the game in its data folder and turns typed commands, one a line, into
/// what a player's taps would cause.
/// </summary>
public static class Player
{
    public static void Main(string[] args)
    {
        // Application.Quit only raises quitting, so this handler is what ends the process, for the
        // quit command and for game code alike.
        Application.quitting += () => Environment.Exit(0);
        // With no argument the folder defaults to .world-strategy under the user's home folder.
        Scenes.Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".world-strategy"));
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    public static void Run(string line)
    {
        // Splitting on single spaces keeps empty words where spaces are doubled; a blank line
        // gives the one word "", which has its own empty case.
        string[] w = line.Trim().Split(' ');
        // rest keeps inner spaces for free-text arguments: "show GOR/text" gives "GOR/text", while
        // a bare "wait" gives "", which float.Parse rejects and the catch reports.
        string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length + 1) : "";
        try
        {
            switch (w[0])
            {
                // For press and set the argument is whatever follows w[1] in rest, so "press X.Y
                // 3" calls Press("X.Y", "3").
                case "press": Press(w[1], rest.Substring(w[1].Length).Trim()); break;
                case "set": Set(w[1], rest.Substring(w[1].Length).Trim()); break;
                case "click": Click(w[1], w[2]); break;
                case "dblclick":
                    // A double click reaches only OnGUI methods, found by reflection even when
                    // private; Event.current is cleared afterwards so later code does not see the
                    // click again.
                    Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
                    Event.current = new Event { isMouse = true, clickCount = 2 };
                    foreach (MonoBehaviour b in Active().OfType<MonoBehaviour>().ToArray())
                        b.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
                    Event.current = null;
                    break;
                case "drag": Drag(w.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray()); break;
                case "pinch": Pinch(w[1] == "out" ? 300 : -300); break;
                // The product id is the whole rest of the line; when no IAPButton has it, First
                // throws and the error is printed.
                case "buy": GameObject.all.Select(g => g.GetComponent<IAPButton>()).First(b => b != null && b.productId == rest).Purchase(); break;
                case "wait": MonoBehaviour.AdvanceTime(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "show": Show(rest); break;
                case "quit": Application.Quit(); break;
                case "": break;
                default: Console.WriteLine("error: unknown command " + w[0]); break;
            }
        }
        catch (Exception e)
        {
            // MethodInfo.Invoke wraps the game's exception in TargetInvocationException, so the
            // inner one is printed to name the real cause.
            Exception cause = e is TargetInvocationException ? e.InnerException : e;
            Console.WriteLine("error: " + cause.GetType().Name + ": " + cause.Message);
        }
    }

    static Component[] Active() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents()).ToArray();

    /// <summary>
    /// Searches inactive objects too, by exact type name; with no match First throws and Run prints
    /// the error.
    /// </summary>
    static MonoBehaviour Script(string name) => GameObject.all.SelectMany(g => g.GetComponents()).OfType<MonoBehaviour>().First(c => c.GetType().Name == name);

    /// <summary>A button's wired call: Script.Method with an int, a string or a GameObject's name.</summary>
    static void Press(string target, string arg)
    {
        MonoBehaviour script = Script(target.Split('.')[0]);
        MethodInfo m = script.GetType().GetMethod(target.Split('.')[1]);
        // The store calls the paid handlers (Fulfill, CloseAD..., ConchUnion); no button does.
        if (script is IAPConfig && m.Name != "BuyFailed") throw new InvalidOperationException(m.Name + " is not a button's call");
        ParameterInfo[] p = m.GetParameters();
        // Only the first parameter is filled from arg: it is parsed as an int, looked up as the
        // first object of that name, or passed on as the string.
        object value = p.Length == 0 ? null
            : p[0].ParameterType == typeof(int) ? int.Parse(arg)
            : p[0].ParameterType == typeof(GameObject) ? GameObject.all.First(g => g.name == arg)
            : (object)arg;
        m.Invoke(script, p.Length == 0 ? null : new[] { value });
    }

    /// <summary>A user changing a Dropdown, Slider, Toggle or InputField: Script.field or Script.field[i].</summary>
    static void Set(string target, string value)
    {
        // "GUIPolicy.toggle_playerRatio[2]" splits into GUIPolicy, toggle_playerRatio, 2 and an
        // empty last part; without brackets only the first two parts exist.
        string[] parts = target.Split('.', '[', ']');
        MonoBehaviour script = Script(parts[0]);
        object field = script.GetType().GetField(parts[1]).GetValue(script);
        if (field is Array array) field = array.GetValue(int.Parse(parts[2]));
        // Each control's own setter is used, so its listeners run as they would for a user's
        // change; a Toggle goes on for "1", "true" or "on", and a field of any other type is cast
        // to InputField, which throws.
        if (field is Dropdown dropdown) dropdown.value = int.Parse(value);
        else if (field is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (field is Toggle toggle) toggle.isOn = value == "1" || value == "true" || value == "on";
        else ((InputField)field).text = value;
    }

    /// <summary>A tap on a city or army icon or a land region of the map.</summary>
    static void Click(string kind, string id)
    {
        // The list is copied because a tap handler may add or remove objects, and only the first
        // object that fits is tapped.
        foreach (GameObject g in GameObject.all.Where(g => g.activeInHierarchy && g.name == id).ToArray())
        {
            if (kind == "land" && g.GetComponent<EvenMapLand>() is EvenMapLand land) { land.OnMouseUp(); return; }
            // City and army icons are copies of the CityIcon and ArmyIcon prefabs built in Scenes,
            // whose script sits on child #2 or #4; objects with fewer than five children are
            // skipped so GetChild stays in range.
            if (g.transform.childCount <= 4) continue;
            if (kind == "city" && g.transform.GetChild(2).GetComponent<EvenBuild>() is EvenBuild city) { city.OnMouseUp(); return; }
            if (kind == "army" && g.transform.GetChild(4).GetComponent<EvenArmy>() is EvenArmy army) { army.OnMouseUp(); return; }
        }
        Console.WriteLine("error: no " + kind + " " + id + " on the map");
    }

    /// <summary>
    /// Drags and pinches all go through the first map tile; before the Main scene is built, MAP is
    /// null and the command reports an error.
    /// </summary>
    static EvenMapUnit Tile() => Scenes.Get<MAP>().go_mapUnit[0].GetComponent<EvenMapUnit>();

    /// <summary>One finger pressed on the map, moved over two frames, then held still for one.</summary>
    static void Drag(float[] p)
    {
        Input.touches = new Touch[0];
        Input.mousePosition = new Vector3(p[0], p[1], 0);
        EvenMapUnit tile = Tile();
        tile.OnMouseDown();
        // For "drag 100 100 300 100" the mouse goes to (200,100), then to (300,100) twice, the
        // last frame being the hold.
        foreach (float f in new[] { 0.5f, 1, 1 })
        {
            Input.mousePosition = new Vector3(p[0] + (p[2] - p[0]) * f, p[1] + (p[3] - p[1]) * f, 0);
            tile.OnMouseDrag();
        }
    }

    /// <summary>Two fingers that move apart (out, zoom in) or together (in, zoom out), then lift.</summary>
    static void Pinch(float change)
    {
        // Both fingers lie on the middle row of the 1920x1080 screen; the gap between them starts
        // at 600 and becomes 900 for out or 300 for in.
        Vector2 a = new Vector2(660, 540), b = new Vector2(1260, 540), c = new Vector2(1260 + change, 540);
        foreach (Touch[] frame in new[]
        {
            new[] { new Touch { position = a, phase = TouchPhase.Stationary }, new Touch { position = b, phase = TouchPhase.Began } },
            new[] { new Touch { position = a, phase = TouchPhase.Moved }, new Touch { position = c, phase = TouchPhase.Moved } },
            new[] { new Touch { position = a, phase = TouchPhase.Stationary }, new Touch { position = c, phase = TouchPhase.Ended } },
        })
        {
            Input.touches = frame;
            Tile().OnMouseDrag();
        }
        Input.touches = new Touch[0];
    }

    /// <summary>Prints the active objects whose name holds the filter: texts, sprites, colours, values, and where map objects are on screen.</summary>
    static void Show(string filter)
    {
        GameObject map = Scenes.Get<MAP>()?.gameObject;
        // Objects named "#..." are prefab parts, shown within their parent's line and not on their
        // own; an empty filter lists every active object.
        foreach (GameObject g in GameObject.all.Where(g => g.activeInHierarchy && !g.name.StartsWith("#") && FullName(g).Contains(filter)))
        {
            var parts = Enumerable.Range(0, g.transform.childCount).Select(g.transform.GetChild).Where(c => c.name.StartsWith("#") && c.gameObject.activeSelf)
                .SelectMany(c => c.gameObject.GetComponents()).Concat(g.GetComponents()).Select(Describe).Where(s => s != null).ToList();
            Transform root = g.transform;
            while (root.parent != null) root = root.parent;
            // Objects under the MAP object, but not MAP itself, also get their screen point; in
            // the Start scene map is null, so none do.
            if (root.gameObject == map && root != g.transform) parts.Add("at " + (Vector2)Camera.main.WorldToScreenPoint(g.transform.position));
            Console.WriteLine(FullName(g) + (parts.Count > 0 ? ": " + string.Join(" ", parts) : ""));
        }
    }

    static string FullName(GameObject g) => g.transform.parent == null ? g.name : FullName(g.transform.parent.gameObject) + "/" + g.name;

    static string Describe(Component c)
    {
        switch (c)
        {
            // Newlines are escaped so each object stays on one output line, and a Text's colour is
            // printed only when it is not white.
            case Text t: return t.text == null ? null : "\"" + t.text.Replace("\n", "\\n") + "\"" + (t.color.Equals(Color.white) ? "" : " " + t.color);
            case TextMesh t: return string.IsNullOrEmpty(t.text) ? null : "\"" + t.text.Replace("\n", "\\n") + "\"";
            case Image i: return "image " + i.sprite?.name + " " + i.color;
            case RawImage i: return "raw " + i.texture?.name + " " + i.color;
            case SpriteRenderer s: return "sprite " + s.sprite?.name + " " + s.color;
            case Toggle t: return "toggle " + (t.isOn ? "on" : "off");
            case Slider s: return "slider " + s.value + "/" + s.maxValue;
            case Dropdown d: return "dropdown " + d.value + " \"" + d.captionText.text + "\" of " + d.options.Count;
            case InputField f: return "input \"" + f.text + "\"";
            case AudioSource a: return a.isPlaying ? "playing" : null;
            default: return null;
        }
    }
}
