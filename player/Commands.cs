// The typed commands (wait, click, slide, key, down/drag/up/tap, swipe, color, show, tree, quit) and the
// PATH lookup: a slash path from a root object or any unique tail of one; "(Clone)" may be left out.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class GamePlayer
{
    /// <summary>A command typed wrong (missing or bad argument).</summary>
    class UsageException : Exception
    {
        /// <summary>
        /// Thrown by the argument helpers below for a missing or malformed argument; Run catches it
        /// and prints "error: " with this message instead of treating it as a script exception.
        /// </summary>
        public UsageException(string message) : base(message) { }
    }

    /// <summary>
    /// Swipe moves at most this many units per frame: a swipe of 50 takes ceil(50 / 20) = 3 frames
    /// of about 16.67 each.
    /// </summary>
    const float kSwipeStep = 20f;

    /// <summary>
    /// The touch shared by Down, Drag and Up: the object that received the press; it becomes null
    /// once that object is destroyed.
    /// </summary>
    GameObject mPressed;
    /// <summary>
    /// True between a Down that hit something and the next Up; Drag and Up refuse to act without
    /// it.
    /// </summary>
    bool mTouching;
    /// <summary>
    /// Set by the first Drag of a touch so DragStart is sent once and Up knows to send DragEnd.
    /// </summary>
    bool mDragging;
    /// <summary>
    /// Screen point of the last TouchRay; Drag turns the change in it into the drag delta.
    /// </summary>
    Vector3 mLastScreen;

    /// <summary>
    /// Invariant culture so numbers and colours parse and print the same whatever the machine's
    /// locale.
    /// </summary>
    static readonly CultureInfo kInv = CultureInfo.InvariantCulture;

    void Execute(string line)
    {
        // Everything from the first '#' on is dropped, so a line may carry a trailing remark.
        int hash = line.IndexOf('#');
        if (hash >= 0)
        {
            line = line.Substring(0, hash);
        }
        // Null separators split on any whitespace and drop empty words, so blank or remark-only
        // lines return here without echoing anything.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
        {
            return;
        }
        // The echo joins the words with single spaces, so repeated spaces in the typed line do not
        // show.
        Print("> " + string.Join(" ", a));
        // After the game has quit, a command is echoed and refused.
        if (Quit)
        {
            Print("the game has quit");
            return;
        }
        // Only the command word is case-insensitive; paths and other arguments keep their case.
        string cmd = a[0].ToLowerInvariant();
        switch (cmd)
        {
            case "wait": Wait(Num(a, 1)); break;
            case "click": Click(PathArg(a)); break;
            // The last word is the value and the words before it form the path: "slide
            // Options/Music Volume 0.5" gives path "Options/Music Volume" and value 0.5.
            case "slide": Slide(PathArg(a, 1), Num(a, a.Length - 1)); break;
            case "key": Key(Arg(a, 1)); break;
            case "down": Down(Num(a, 1), Num(a, 2)); break;
            case "drag": Drag(Num(a, 1), Num(a, 2)); break;
            case "up": Up(Num(a, 1), Num(a, 2)); break;
            // Up and the frame between press and release run only if Down actually touched
            // something.
            case "tap": Down(Num(a, 1), Num(a, 2)); if (mTouching) { Step(1); Up(Num(a, 1), Num(a, 2)); } break;
            case "swipe": Swipe(PathArg(a, 1), Num(a, a.Length - 1)); break;
            case "color": PickColor(PathArg(a, 1), Arg(a, a.Length - 1)); break;
            case "show": Show(); break;
            // Without an argument the tree covers every active root.
            case "tree": Tree(a.Length > 1 ? PathArg(a) : null); break;
            case "quit": Close(); break;
            default: Print("unknown command: " + cmd); break;
        }
    }

    /// <summary>
    /// Index 0 is the command word itself, so it never counts as an argument.
    /// </summary>
    static string Arg(string[] a, int i)
    {
        if (i >= a.Length || i < 1)
        {
            throw new UsageException("missing argument (see the commands in README.md)");
        }
        return a[i];
    }

    static float Num(string[] a, int i)
    {
        float v;
        // NumberStyles.Float accepts a sign, a decimal point and an exponent, but not thousands
        // separators.
        if (!float.TryParse(Arg(a, i), NumberStyles.Float, kInv, out v))
        {
            // Arg has already succeeded, so a[i] exists here.
            throw new UsageException("not a number: " + a[i]);
        }
        return v;
    }

    /// <summary>The path argument: the words after the command but the last `values` (a path may hold spaces).</summary>
    static string PathArg(string[] a, int values = 0)
    {
        // Words between the command and the trailing values: for {"swipe", "Score", "Panel",
        // "-40"} with values = 1 the count is 2 and the path is "Score Panel".
        int count = a.Length - 1 - values;
        if (count < 1)
        {
            throw new UsageException("missing path");
        }
        return string.Join(" ", a, 1, count);
    }

    // ---- paths ----

    static string Plain(string name)
    {
        // Applied to both the wanted path and each candidate, so "Enemy" matches "Enemy(Clone)".
        return name.Replace("(Clone)", "");
    }

    public static string PathOf(Transform t)
    {
        string path = t.name;
        // Walks up to the root, prepending each parent's name; the result has no leading slash.
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    /// <summary>Active root objects in creation order.</summary>
    public static List<Transform> Roots()
    {
        List<Transform> roots = new List<Transform>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // Only parentless, active objects count as roots.
            if (t.parent == null && t.gameObject.activeInHierarchy)
            {
                roots.Add(t);
            }
        }
        return roots;
    }

    static void Collect(Transform t, List<Transform> all)
    {
        // An inactive object is skipped together with its whole subtree, so children of a hidden
        // panel are never collected.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        all.Add(t);
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(t.GetChild(i), all);
        }
    }

    /// <summary>The active object at path (or a unique tail of one); prints why when there is none.</summary>
    public GameObject Find(string path)
    {
        // Leading and trailing slashes are ignored, so "/Menu/Play/" is the same as "Menu/Play".
        string want = Plain(path.Trim('/'));
        List<Transform> all = new List<Transform>();
        foreach (Transform root in Roots())
        {
            Collect(root, all);
        }
        List<Transform> found = new List<Transform>();
        foreach (Transform t in all)
        {
            string full = Plain(PathOf(t));
            // A tail must start at a slash: "Play" matches "Menu/Play" but not "Menu/Replay".
            if (full == want || full.EndsWith("/" + want, StringComparison.Ordinal))
            {
                found.Add(t);
            }
        }
        // Only a single match is accepted; two or more are reported as ambiguous rather than
        // picking one.
        if (found.Count == 1)
        {
            return found[0].gameObject;
        }
        if (found.Count == 0)
        {
            Print("no active object " + path);
        }
        else
        {
            // Lists the first two matches with their full, unstripped paths so the user can type a
            // longer tail.
            Print("ambiguous path " + path + ": " + PathOf(found[0]) + ", " + PathOf(found[1]) + (found.Count > 2 ? ", ..." : ""));
        }
        return null;
    }

    // ---- UI ----

    void Click(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            // Find has already printed why, so nothing more is said.
            return;
        }
        // A disabled button is reported before any click is attempted.
        if (NGUIPlayer.IsDisabled(go))
        {
            Print("click " + path + ": the button is disabled");
        }
        else if (!NGUIPlayer.Click(go))
        {
            Print("click " + path + ": nothing there takes a click");
        }
    }

    void Slide(string path, float v)
    {
        GameObject go = Find(path);
        // The value is clamped to 0..1, so 1.5 sets the slider to 1.
        if (go != null && !NGUIPlayer.Slide(go, Mathf.Clamp01(v)))
        {
            Print("slide " + path + ": no slider there");
        }
    }

    void PickColor(string path, string hex)
    {
        uint rgb;
        if (hex.StartsWith("#"))
        {
            hex = hex.Substring(1);
        }
        // Exactly six hex digits are required; the colour is checked before Find so a bad colour
        // prints only this message.
        if (hex.Length != 6 || !uint.TryParse(hex, NumberStyles.HexNumber, kInv, out rgb))
        {
            Print("color: not an RRGGBB colour: " + hex);
            return;
        }
        GameObject go = Find(path);
        // Each byte becomes a channel in 0..1: "FF8000" gives red 1, green 128/255 ≈ 0.5, blue 0,
        // always opaque.
        Color c = new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, 1f);
        if (go != null && !NGUIPlayer.PickColor(go, c))
        {
            Print("color " + path + ": no colour picker there");
        }
    }

    void Key(string name)
    {
        KeyCode key;
        // Enum.TryParse also accepts numeric strings as enum values, so purely numeric names are
        // refused and every key must be given by name.
        if (!Enum.TryParse(name, true, out key) || int.TryParse(name, out int _))
        {
            Print("key: no key " + name);
            return;
        }
        NGUIPlayer.Key(key);
    }

    void Swipe(string path, float dx)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            return;
        }
        // The ray starts at the object and points along +Z; the same ray and the UI camera go with
        // every event of the swipe.
        Ray ray = new Ray(go.transform.position, Vector3.forward);
        Camera cam = UICamera.currentCamera;
        NGUIPlayer.Press(go, true, ray, cam);
        NGUIPlayer.DragStart(go, ray, cam);
        int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(dx) / kSwipeStep));
        // Each frame may destroy the object; the loop then stops and the drag end and release are
        // not sent.
        for (int i = 0; i < steps && go != null; i++)
        {
            NGUIPlayer.Drag(go, new Vector2(dx / steps, 0f), ray, cam);
            Step(1);
        }
        if (go != null)
        {
            NGUIPlayer.DragEnd(go, ray, cam);
            NGUIPlayer.Press(go, false, ray, cam);
        }
    }

    // ---- touches on the ground plane, seen from the main camera ----

    Ray TouchRay(float x, float z, out Camera cam)
    {
        // Without a main camera the command fails with a usage error that Run prints.
        cam = Camera.main;
        if (cam == null)
        {
            throw new UsageException("no main camera to touch through");
        }
        Vector3 from = cam.transform.position;
        // The touched point lies on the ground plane y = 0 at (x, z); its screen position is
        // stored as a side effect for Drag.
        Vector3 to = new Vector3(x, 0f, z);
        mLastScreen = cam.WorldToScreenPoint(to);
        return new Ray(from, (to - from).normalized);
    }

    void Down(float x, float z)
    {
        // A new press while one is down first releases the old touch at the new coordinates.
        if (mTouching)
        {
            Up(x, z);
        }
        Camera cam;
        Ray ray = TouchRay(x, z, out cam);
        mPressed = Under(ray);
        if (mPressed == null)
        {
            Print("nothing to touch at " + x.ToString(kInv) + " " + z.ToString(kInv));
            return;
        }
        // The touch only begins when something was hit, so after a miss Drag and Up report that no
        // touch is down.
        mTouching = true;
        mDragging = false;
        Print("touch " + PathOf(mPressed.transform));
        NGUIPlayer.Press(mPressed, true, ray, cam);
    }

    /// <summary>The first collider on the ray: the touched object (hero, enemy, ground).</summary>
    static GameObject Under(Ray ray)
    {
        RaycastHit hit;
        // The ray has no length limit; the nearest collider wins, whatever lies between camera and
        // ground.
        return Physics.Raycast(ray, out hit) ? hit.collider.gameObject : null;
    }

    /// <summary>The pressed object, as NGUI sends drags and the release to it; if it has gone meanwhile,
    /// the object now under the finger.</summary>
    GameObject Pressed(Ray ray)
    {
        // The press target is kept for the whole touch even if the finger moves off it; a fresh
        // raycast is made only when it has been destroyed.
        if (mPressed == null)
        {
            mPressed = Under(ray);
        }
        return mPressed;
    }

    void Drag(float x, float z)
    {
        if (!mTouching)
        {
            Print("drag: no touch is down");
            return;
        }
        // The previous screen point is read before TouchRay overwrites it: from (100, 200) to
        // (130, 200) the drag delta is (30, 0).
        Vector3 last = mLastScreen;
        Camera cam;
        Ray ray = TouchRay(x, z, out cam);
        GameObject go = Pressed(ray);
        if (go == null)
        {
            return;
        }
        if (!mDragging)
        {
            mDragging = true;
            NGUIPlayer.DragStart(go, ray, cam);
        }
        NGUIPlayer.Drag(go, mLastScreen - last, ray, cam);
    }

    void Up(float x, float z)
    {
        if (!mTouching)
        {
            Print("up: no touch is down");
            return;
        }
        Camera cam;
        Ray ray = TouchRay(x, z, out cam);
        GameObject go = Pressed(ray);
        // The touch ends here even when nothing is left to receive the release.
        mTouching = false;
        mPressed = null;
        if (go == null)
        {
            return;
        }
        // DragEnd is sent only when a drag was started, and always before the release.
        if (mDragging)
        {
            NGUIPlayer.DragEnd(go, ray, cam);
        }
        mDragging = false;
        NGUIPlayer.Press(go, false, ray, cam);
    }
}
