// Builds each scene by name, as the engine's scene files would: PlayerRuntime.SceneBuilder calls
// BuildScene. Prefabs are made once, outside the scene, the first time a scene needs them.
using UnityEngine;
using static Build;

public partial class Scenes
{
    public const int kEnemyLayer = 8;

    public void BuildScene(string name)
    {
        switch (name)
        {
            case "Menu": BuildMenu(); break;
            case "InGame": BuildGame(); break;
            default: throw new System.ArgumentException("no scene " + name);
        }
    }

    /// <summary>The persistent object (GamePersistentBehaviour with its sign-in and popup panels and menu
    /// sounds, its Mobile, Analytics), made once and kept across scenes.</summary>
    static void Persistent()
    {
        if (Object.FindObjectOfType<GamePersistentBehaviour>() != null)
        {
            return;
        }
        GameObject go = Go("_Persistent");
        GamePersistentBehaviour gp = go.AddComponent<GamePersistentBehaviour>();
        gp.DebugIAPUnlocked = false;    // the product is never bought here, and no debug start unlocks it
        GameObject signIn = Prefab("NativeSignInPanel");
        NativeSignInPanel sp = signIn.AddComponent<NativeSignInPanel>();
        Window(signIn, "SIGN IN", "Sign in to Google Play Games for leaderboards and achievements?");
        Button(signIn, "OKButton", sp, "OnOK", "SIGN IN");
        Button(signIn, "CancelButton", sp, "OnCancel", "NOT NOW");
        gp.PrefabSignInPanel = signIn;
        GameObject popup = Prefab("PopupPanel");
        PopupPanel pp = popup.AddComponent<PopupPanel>();
        Window(popup, "", "");
        Button(popup, "OKButton", pp, "OnOK", "OK");
        gp.PrefabPopupPanel = popup;
        string[] triggers = System.Enum.GetNames(typeof(MenuSoundMessage.Trigger));
        gp.MenuSounds = new AudioClip[triggers.Length];
        for (int i = 1; i < triggers.Length; i++)
        {
            gp.MenuSounds[i] = Art.Sound("menu_" + triggers[i].ToLowerInvariant(), 0.3f);
        }
        go.AddComponent<AudioSource>();
        go.AddComponent<Mobile>();
        go.AddComponent<Analytics>();
        Object.DontDestroyOnLoad(go);
    }

    /// <summary>The main camera (tagged MainCamera) under parent, looking at the hero's place, and a light.</summary>
    static Light World(Vector3 cameraPosition, GameObject parent = null, GameObject lights = null)
    {
        GameObject cam = Go("Main Camera", parent);
        cam.transform.position = cameraPosition;
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.LookAt(new Vector3(0f, 1f, 0f));
        GameObject light = Go("Directional Light", lights);
        light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        return light.AddComponent<Light>();
    }

    /// <summary>"UI Root" with its "Camera" (the NGUI event camera).</summary>
    static GameObject UiRoot()
    {
        GameObject root = Go("UI Root");
        root.layer = 5;
        root.AddComponent<UIRoot>();
        GameObject cam = Go("Camera", root);
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        camera.clearFlags = CameraClearFlags.Depth;
        camera.depth = 1f;
        cam.AddComponent<UICamera>();
        return root;
    }
}
