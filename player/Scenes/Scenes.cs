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

    /// <summary>The persistent object (GamePersistentBehaviour, its Mobile, Analytics), made once and kept across scenes.</summary>
    static void Persistent()
    {
        if (Object.FindObjectOfType<GamePersistentBehaviour>() != null)
        {
            return;
        }
        GameObject go = Go("_Persistent");
        go.AddComponent<GamePersistentBehaviour>();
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
