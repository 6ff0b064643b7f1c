// The start's typed commands, one a line, the stand-in of a touch screen and a display:
//   (PATH: names from a root, Root/Child/...; Name[k] is the k-th later sibling of that name;
//   the end of a path will do)
//   tap PATH          a Button's onClick, a Toggle flips, else a touch at the object's position (the game's click manager)
//   drag PATH DX DY   the object's drag handlers (OnBeginDrag/OnDrag/OnEndDrag), else a touch dragged by DX, DY pixels
//   hold PATH SECONDS a touch kept down on the object for that long, then lifted
//   key NAME          a key press (Escape is the phone's Back key)
//   type PATH TEXT    types TEXT into the input field at PATH (the phone's keyboard)
//   wait SECONDS      runs frames for that much game time
//   scene NAME        loads a scene
//   show [PATH]       prints the active objects under PATH with their texts, sprites and button states
//   quit              stops
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// Every public action resolves its path through Find, which prints a message and returns on a
/// miss, and then advances frames itself so the next command sees the result.
/// </summary>
public class Commands
{
    readonly TextWriter m_out;

    public Commands(TextWriter output)
    {
        m_out = output;
    }

    /// <summary>Runs one command line; false once the start should stop.</summary>
    public bool Run(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
        // so "  tap   Root/A " gives ["tap", "Root/A"].
        string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # do nothing and keep the run going.
        if (parts.Length == 0 || parts[0].StartsWith("#"))
            return true;
        // arg is the rest of the trimmed line with its inner spaces kept, so "type Root/Field
        // hello world" gives arg "Root/Field hello world".
        string arg = line.Trim().Substring(parts[0].Length).Trim();
        switch (parts[0])
        {
            case "tap":
                Tap(arg);
                break;
            case "drag":
                if (parts.Length < 4)
                {
                    m_out.WriteLine("usage: drag PATH DX DY");
                    break;
                }
                // The path is every word between the command and the last two numbers, joined
                // again with single spaces, so "drag Root/My Card 10 -5" gives path "Root/My
                // Card", DX 10 and DY -5.
                Drag(string.Join(" ", parts, 1, parts.Length - 3), F(parts[parts.Length - 2]), F(parts[parts.Length - 1]));
                break;
            case "hold":
                if (parts.Length < 3)
                {
                    m_out.WriteLine("usage: hold PATH SECONDS");
                    break;
                }
                // As with drag, the path is every word but the last one, which is the seconds.
                Hold(string.Join(" ", parts, 1, parts.Length - 2), F(parts[parts.Length - 1]));
                break;
            case "key":
                Touchscreen.PressKey(Touchscreen.KeyByName(arg));
                Settle();
                break;
            case "type":
                if (parts.Length < 2)
                {
                    m_out.WriteLine("usage: type PATH TEXT");
                    break;
                }
                // Here the path is only the second word, and the text is what follows it in arg,
                // so "type Name/Input Ann Lee" types "Ann Lee"; without text the field gets an
                // empty string.
                Type(parts[1], arg.Substring(parts[1].Length).Trim());
                break;
            case "wait":
                Player.RunSeconds(F(arg));
                break;
            case "scene":
                Player.LoadScene(arg);
                // One frame runs after the load so the new scene exists before the next command
                // looks for objects.
                Player.Frame();
                break;
            case "show":
                Show(arg);
                break;
            case "quit":
                return false;
            default:
                m_out.WriteLine("unknown command '" + parts[0] + "' (tap, drag, hold, key, type, wait, scene, show, quit)");
                break;
        }
        // Returns false when the game itself asked to quit during this command, which ends the
        // caller's loop as "quit" would.
        return !Player.QuitRequested;
    }

    static float F(string s)
    {
        // The invariant culture makes "0.5" parse the same on every locale; text that is not a
        // number throws FormatException out of Run.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    GameObject Find(string path)
    {
        Transform t = Player.FindPath(path, false);
        if (t == null)
            m_out.WriteLine("no active object '" + path + "'");
        // Callers return at once on null, so a wrong path costs no frames.
        return t == null ? null : t.gameObject;
    }

    /// <summary>Runs frames until the queued input is consumed, then one more.</summary>
    static void Settle()
    {
        // At most 100 frames are spent waiting, fewer if a quit is requested; the extra frame
        // after the loop runs even when nothing was queued.
        for (int i = 0; i < 100 && Touchscreen.Busy && !Player.QuitRequested; ++i)
            Player.Frame();
        Player.Frame();
    }

    static Vector2 ScreenPos(GameObject go)
    {
        Camera cam = Camera.main;
        // Without a main camera the world position is used as the screen position as it is.
        Vector3 p = cam == null ? go.transform.position : cam.WorldToScreenPoint(go.transform.position);
        return new Vector2(p.x, p.y);
    }

    public void Tap(string path)
    {
        GameObject go = Find(path);
        if (go == null)
            return;
        Button button = go.GetComponent<Button>();
        // A disabled Button component is skipped, and the tap goes on to the toggle and touch
        // paths.
        if (button != null && button.enabled)
        {
            if (!button.interactable)
            {
                m_out.WriteLine("button '" + path + "' is not interactable");
                return;
            }
            try
            {
                // The listeners are called directly, without pointer events, and an exception from
                // one is logged so the command list keeps running.
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            // A single frame is enough here, because no touch was queued for Settle to wait on.
            Player.Frame();
            return;
        }
        Toggle toggle = go.GetComponent<Toggle>();
        // A toggle that is not interactable falls through to a touch, as an object with neither
        // component does.
        if (toggle != null && toggle.enabled && toggle.interactable)
        {
            toggle.isOn = !toggle.isOn;
            Player.Frame();
            return;
        }
        // The press and release are queued back to back at the same point, and Settle then runs
        // the frames that consume them.
        int finger = Touchscreen.Press(ScreenPos(go));
        Touchscreen.Release(finger);
        Settle();
    }

    public void Hold(string path, float seconds)
    {
        GameObject go = Find(path);
        if (go == null)
            return;
        int finger = Touchscreen.Press(ScreenPos(go));
        // The finger stays down while game time passes, so code that measures how long a touch
        // lasts sees the full duration.
        Player.RunSeconds(seconds);
        Touchscreen.Release(finger);
        Settle();
    }

    public void Type(string path, string text)
    {
        GameObject go = Find(path);
        if (go == null)
            return;
        InputField input = go.GetComponent<InputField>();
        if (input == null || !input.interactable)
        {
            m_out.WriteLine("'" + path + "' is no input field one can type in");
            return;
        }
        // The text is set in one step with no per-character input, and one frame follows.
        input.text = text;
        Player.Frame();
    }

    static bool CallHandler(GameObject go, string method, PointerEventData data)
    {
        // Components are tried in GetComponents order; the first one with a matching method
        // handles the call, and none after it are tried.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            // Only public instance methods whose single parameter is exactly BaseEventData, or
            // failing that PointerEventData, are found.
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(BaseEventData) }, null)
                ?? mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(PointerEventData) }, null);
            if (m == null)
                continue;
            try
            {
                m.Invoke(mb, new object[] { data });
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the handler is unwrapped and logged, and the call
                // still counts as handled.
                Debug.LogException(e.InnerException);
            }
            return true;
        }
        return false;
    }

    public void Drag(string path, float dx, float dy)
    {
        GameObject go = Find(path);
        if (go == null)
            return;
        const int steps = 5;
        Vector2 start = ScreenPos(go);
        PointerEventData data = new PointerEventData();
        data.position = start;
        data.pressPosition = start;
        // Without an OnBeginDrag handler the drag falls back to touches, even if OnDrag or
        // OnEndDrag exist.
        if (CallHandler(go, "OnBeginDrag", data))
        {
            Player.Frame();
            for (int i = 1; i <= steps; ++i)
            {
                // Each step is an even share of the whole move, so with DX 100, DY 0 and i 2 the
                // point is start + (40, 0).
                Vector2 next = start + new Vector2(dx, dy) * (i / (float)steps);
                // The delta is taken before the position moves, so it is the step since the last
                // point, 20 pixels in that example.
                data.delta = next - data.position;
                data.position = next;
                CallHandler(go, "OnDrag", data);
                Player.Frame();
            }
            CallHandler(go, "OnEndDrag", data);
            Player.Frame();
            return;
        }
        int finger = Touchscreen.Press(start);
        for (int i = 1; i <= steps; ++i)
            Touchscreen.Move(finger, start + new Vector2(dx, dy) * (i / (float)steps));
        Touchscreen.Release(finger);
        Settle();
    }

    public void Show(string path)
    {
        // An empty path prints every active root of the scene.
        if (path.Length > 0)
        {
            GameObject go = Find(path);
            if (go != null)
                Print(go.transform, 0);
            return;
        }
        foreach (GameObject root in Player.Roots)
            if (root.activeSelf)
                Print(root.transform, 0);
    }

    void Print(Transform t, int depth)
    {
        GameObject go = t.gameObject;
        // Each level of depth indents the line by two spaces.
        string line = new string(' ', depth * 2) + Player.DisplayName(t);
        Text text = go.GetComponent<Text>();
        // Newlines are escaped so that every object stays on one output line.
        if (text != null && text.enabled)
            line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
            line += " image=" + (image.sprite.name.Length == 0 && image.sprite.texture != null ? "<picture " + image.sprite.texture.width + "x" + image.sprite.texture.height + ">" : image.sprite.name);
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.enabled && sr.sprite != null)
            line += " sprite=" + sr.sprite.name;
        Button button = go.GetComponent<Button>();
        if (button != null && button.enabled)
            line += button.interactable ? " [button]" : " [button disabled]";
        Toggle toggle = go.GetComponent<Toggle>();
        // Toggles and input fields are printed whether or not the component is enabled, unlike
        // buttons.
        if (toggle != null)
            line += toggle.isOn ? " [on]" : " [off]";
        InputField input = go.GetComponent<InputField>();
        if (input != null)
            line += " [input \"" + input.text + "\"]";
        m_out.WriteLine(line);
        // Only children active themselves are printed, so an inactive child and its whole branch
        // are skipped.
        for (int i = 0; i < t.childCount; ++i)
            if (t.GetChild(i).gameObject.activeSelf)
                Print(t.GetChild(i), depth + 1);
    }
}
