/*
 * Applies the user's lighting and shadow preferences: the directional light intensity, the Unity
 * quality level, and the cast and receive shadow flags on each renderer. Start subscribes to the
 * messenger and applies the stored ambient and quality levels. Later messages change these values,
 * and each change is written back to Persistence. A shadow-settings change walks the active
 * enemies and the children of Ground/Decorations. Static helpers let other code apply the stored
 * settings to a single object or renderer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the cast and receive flags for renderers. Both come from the static defaults, which are
/// writable fields, so changing them affects every instance created afterwards.
/// </summary>
public class ShadowSettings
{
    public static bool kDefaultShadowCast = true;
    public static bool kDefaultShadowReceive = true;

    public bool mCast = kDefaultShadowCast;
    public bool mReceive = kDefaultShadowReceive;
}

public class ShadowManager : MonoBehaviour, IHandle<ShadowSettingsChangeMessage>,
IHandle<AmbientLightLevelMessage>,
IHandle<ShadowQualityMessage>
{
    public Light DirectionalLight;

    // Boot time
    void Start()
    {
        Game.Messenger.Subscribe(this);

        UpdateAmbientLightLevel(Persistence.Instance.GetAmbientLightLevel());
        UpdateShadowQuality(Persistence.Instance.GetShadowQuality());
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    void UpdateAmbientLightLevel(float level)
    {
        if (DirectionalLight != null)
        {
            DirectionalLight.intensity = level;
        }

        // The level is saved even when no DirectionalLight is assigned, so the preference is kept
        // regardless.
        Persistence.Instance.SetAmbientLightLevel(level);
    }

    void UpdateShadowQuality(int level)
    {
        // Skips the quality change when the level is already in force; at boot the stored level
        // is applied.
        if (QualitySettings.GetQualityLevel() != level)
        {
            // This switches the whole Unity quality preset, which covers more than shadows.
            QualitySettings.SetQualityLevel(level);
            Persistence.Instance.SetShadowQuality(level);
        }
    }

    public void Handle(AmbientLightLevelMessage msg)
    {
        UpdateAmbientLightLevel(msg.mLevel);
    }

    // User triggered shadow change
    public void Handle(ShadowSettingsChangeMessage msg)
    {
        UpdateShadowsOnRenderers(msg.mSettings);
    }

    public void Handle(ShadowQualityMessage msg)
    {
        // The enum value is used directly as the quality preset index, so its numbers must match
        // the order of the project's quality levels.
        UpdateShadowQuality((int)msg.mQuality);
    }

    public void UpdateShadowsOnRenderers(ShadowSettings settings)
    {
        UpdateAllEnemyShadowSettings(settings);
        UpdateAllDecorationShadowSettings(settings);
    }

    // The hero has no shadows, so there is nothing to update here.
    void UpdateHeroShadowSettings()
    {
    }

    void UpdateAllDecorationShadowSettings(ShadowSettings settings)
    {
        // find ground
        GameObject gnd = GameObject.Find("Ground");

        // Decorations are updated only when a GameObject named Ground exists and has a Decorations
        // child. Otherwise nothing happens.
        if (gnd == null)
        {
            return;
        }

        // find folder inside ground containing all decorations
        Transform folder = gnd.transform.FindChild("Decorations");

        // update shadows for all decorations
        if (folder != null)
        {
            int children = folder.childCount;
            for (int i = 0; i < children; ++i)
            {
                Transform child = folder.GetChild(i);

                // Each decoration is handled together with every renderer beneath it, nested ones
                // included.
                UpdateObjectShadowSettings(child, settings);
            }
        }
    }

    void UpdateAllEnemyShadowSettings(ShadowSettings settings)
    {
        // get the list of active enemies and update their shadow settings accordingly
        List<GameObject> enemies = Game.Instance.GetActiveEnemies();

        // Only enemies returned by GetActiveEnemies are updated. Enemies that are pooled or
        // inactive keep their old flags until SetRendererShadows or UpdateObjectShadowSettings
        // runs on them.
        foreach (GameObject enemy in enemies)
        {
            UpdateObjectShadowSettings(enemy.transform, settings);
        }
    }

    public static void UpdateObjectShadowSettings(Transform xfrm, ShadowSettings settings)
    {
        Renderer[] renderers = xfrm.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            UpdateRendererSettings(r, settings);
        }
    }

    /// <summary>
    /// Starts from the stored settings. When on is false, both flags are forced off. When on is
    /// true, the stored preferences apply unchanged, so passing true cannot turn on shadows the
    /// user has disabled.
    /// </summary>
    public static void UpdateObjectShadowSettings(Transform xfrm, bool on)
    {
        ShadowSettings settings = Persistence.Instance.GetShadowSettings();

        // override settings value if requesting disabled shadow
        if (!on)
        {
            settings.mCast = false;
            settings.mReceive = false;
        }

        Renderer[] renderers = xfrm.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            UpdateRendererSettings(r, settings);
        }
    }

    // define list of renderers and update their shadow settings according to user prefs
    static void UpdateRendererSettings(Renderer renderer, ShadowSettings settings)
    {
        Dbg.Assert(renderer != null, "Expected renderer for shadow settings");

        // Every renderer passed through here also loses light probe and reflection probe use,
        // whatever the settings say.
        renderer.useLightProbes = false;
        renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        renderer.shadowCastingMode = settings.mCast ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
        renderer.receiveShadows = settings.mReceive;
    }

    /// <summary>
    /// Applies the stored preferences to a single renderer.
    /// </summary>
    public static void SetRendererShadows(Renderer renderer)
    {
        ShadowSettings settings = Persistence.Instance.GetShadowSettings();

        UpdateRendererSettings(renderer, settings);
    }

}
