/*
 * Swaps the shader on renderer materials between two assigned shaders, one for low quality and one
 * for high quality. A ShaderQualityMessage applies the new choice to every active child of the
 * enemies folder. SetShaderQuality applies the stored preference to a single renderer.
 */
using UnityEngine;

public class ShaderManager : MonoBehaviour, IHandle<ShaderQualityMessage>
{
    public Shader LowQuality;
    public Shader HighQuality;

    void Start()
    {
        Game.Messenger.Subscribe(this);
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    public void Handle(ShaderQualityMessage msg)
    {
        // all enemy shaders
        GameObject folder = Game.Instance.Enemies;
        int children = folder.transform.childCount;
        for (int i = 0; i < children; ++i)
        {
            Transform child = folder.transform.GetChild(i);

            // Inactive enemies are skipped and keep the shader they had before.
            if (!child.gameObject.activeInHierarchy)
            {
                // only worry about active enemies
                continue;
            }

            UpdateEnemyShaderQuality(child, msg.mHigh);
        }
    }

    public static void UpdateEnemyShaderQuality(Transform enemy, bool high)
    {
        Renderer[] renderers = enemy.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            UpdateShaderQuality(r, high);
        }
    }

    public static void SetShaderQuality(Renderer renderer)
    {
        bool high = Persistence.Instance.GetShaderQuality();
        UpdateShaderQuality(renderer, high);
    }

    private static void UpdateShaderQuality(Renderer renderer, bool high)
    {
        // The shaders come from the ShaderManager attached to Game.Instance.Script, not from the
        // instance that received the message; if none is attached there, nothing changes.
        ShaderManager manager = Game.Instance.Script.GetComponent<ShaderManager>();

        if (manager == null)
        {
            return;
        }

        // These are shared materials, so the swap changes every renderer that uses the same
        // material asset, not only this one.
        foreach (Material material in renderer.sharedMaterials)
        {
            material.shader = high ? manager.HighQuality : manager.LowQuality;
        }
    }
}
