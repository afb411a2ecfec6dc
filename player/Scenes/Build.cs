// Small helpers the scene builders use to put objects, widgets and bindings together in code, the way
// the engine's scene and prefab files would hold them.
using System;
using UnityEngine;

/// <summary>
/// Every helper that takes a parent creates its object through Go, so each new child takes the
/// parent's layer and sits relative to it. Most widget helpers return the component they added, not
/// the object, so callers reach the object through .gameObject; Window returns the object.
/// </summary>
public static class Build
{
    /// <summary>A new object under parent (local position x, y, z); parented before any component is added.</summary>
    public static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the new object's local transform instead of preserving its world
            // pose. The layer is copied so the child shares its parent's layer. With no parent the
            // object stays at the scene root on the default layer.
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        // This is set after parenting, so x, y and z are relative to the parent; for a root object
        // they are world coordinates.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Prefab(string name)
    {
        return PlayerRuntime.CreatePrefab(name);
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static GameObject Inactive(GameObject go)
    {
        // It returns the same object so the call can wrap another, as in Inactive(Go("Screenshot",
        // go)).
        go.SetActive(false);
        return go;
    }

    public static UILabel Label(GameObject parent, string name, string text)
    {
        UILabel label = Go(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    public static UISprite Sprite(GameObject parent, string name, string spriteName = null)
    {
        UISprite sprite = Go(name, parent).AddComponent<UISprite>();
        // With no spriteName the lower-cased object name is used, so Sprite(parent, "Logo") shows
        // "logo".
        sprite.spriteName = spriteName ?? name.ToLowerInvariant();
        return sprite;
    }

    public static UIWidget Widget(GameObject parent, string name)
    {
        return Go(name, parent).AddComponent<UIWidget>();
    }

    /// <summary>A button (sprite + UIButton) whose onClick calls target.method; an optional "Label" child.</summary>
    public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, string text = null)
    {
        GameObject go = Go(name, parent);
        // The "button" sprite goes on the same object as UIButton, so the visual and the click
        // handler share one object.
        go.AddComponent<UISprite>().spriteName = "button";
        UIButton button = go.AddComponent<UIButton>();
        // A null target leaves onClick empty; the button does nothing on click until something
        // else binds it.
        if (target != null)
        {
            EventDelegate.Add(button.onClick, new EventDelegate(target, method));
        }
        // The caption child "Label" exists only when text is given; callers that omit text add
        // their own captions, such as SignInLabel.
        if (text != null)
        {
            Label(go, "Label", text);
        }
        return button;
    }

    /// <summary>A HUD button with the "Background" sprite the in-game menu tints.</summary>
    public static UIButton IconButton(GameObject parent, string name)
    {
        UIButton button = Button(parent, name, null, null);
        // A second sprite, named after the lower-cased button name, sits beside the "button"
        // sprite; "MeleeButton" gives "meleebutton".
        Sprite(button.gameObject, "Background", name.ToLowerInvariant());
        return button;
    }

    public static UIToggle Toggle(GameObject parent, string name, MonoBehaviour target, string method, string text)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<UISprite>().spriteName = "checkbox";
        UIToggle toggle = go.AddComponent<UIToggle>();
        // The Checkmark child is the toggle's activeSprite, the sprite the toggle shows or hides
        // with its state.
        toggle.activeSprite = Sprite(go, "Checkmark", "checkmark");
        // Unlike Button, the onChange binding and the label are always created, so target, method
        // and text are all expected.
        EventDelegate.Add(toggle.onChange, new EventDelegate(target, method));
        Label(go, "Label", text);
        return toggle;
    }

    /// <summary>A titled slider group: NAME/Label and NAME/SliderBG (the UISlider).</summary>
    public static UISlider Slider(GameObject parent, string name, MonoBehaviour target, string method, string text)
    {
        GameObject group = Go(name, parent);
        Label(group, "Label", text);
        GameObject bg = Go("SliderBG", group);
        bg.AddComponent<UISprite>().spriteName = "slider";
        UISlider slider = bg.AddComponent<UISlider>();
        // Foreground is the fill widget the slider sizes by its value; its sprite is always
        // "slider_fill".
        slider.foregroundWidget = Sprite(bg, "Foreground", "slider_fill");
        EventDelegate.Add(slider.onChange, new EventDelegate(target, method));
        return slider;
    }

    /// <summary>A progress bar (sprite + UIProgressBar) with a foreground sprite.</summary>
    public static UIProgressBar Bar(GameObject parent, string name, float value = 1f)
    {
        GameObject go = Go(name, parent);
        // The background sprite is named after the lower-cased bar name, so "Health_BG" shows
        // "health_bg"; the fill is always "bar_fill".
        go.AddComponent<UISprite>().spriteName = name.ToLowerInvariant();
        UIProgressBar bar = go.AddComponent<UIProgressBar>();
        bar.foregroundWidget = Sprite(go, "Foreground", "bar_fill");
        // value defaults to 1, a full bar; callers pass 0f for meters that start empty, such as
        // Charge_BG.
        bar.value = value;
        return bar;
    }

    /// <summary>"Window" with "Title" and "Message" labels, as the dialog panels have.</summary>
    public static GameObject Window(GameObject parent, string title, string message = null)
    {
        GameObject window = Go("Window", parent);
        window.AddComponent<UISprite>().spriteName = "window";
        Label(window, "Title", title);
        if (message != null)
        {
            Label(window, "Message", message);
        }
        return window;
    }

    public static Material Mat(string name, Color color)
    {
        // Shader.Find returns null when the Standard shader is not included in the build.
        Material mat = new Material(Shader.Find("Standard"));
        mat.name = name;
        mat.color = color;
        return mat;
    }

    public static T Field<T>(object obj, string name)
    {
        System.Reflection.FieldInfo f = null;
        // The search starts at the runtime type and walks up through each base type, stopping at
        // the first class that declares the field. A private field declared in a base class is
        // therefore still found, and a field of the same name in a subclass wins over the base
        // one.
        for (Type t = obj.GetType(); t != null && f == null; t = t.BaseType)
        {
            f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        }
        // A missing field yields default(T), such as null or 0. A field of another type throws
        // InvalidCastException on the cast, and a null obj throws at GetType before the loop
        // starts.
        return f == null ? default(T) : (T)f.GetValue(obj);
    }
}
