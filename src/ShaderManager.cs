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

    /// <summary>
    /// Only active enemies are updated; inactive ones keep their old shader until SetShaderQuality
    /// is called on them.
    /// </summary>
    public void Handle(ShaderQualityMessage msg)
    {
        // all enemy shadows
        GameObject folder = Game.Instance.Enemies;
        int children = folder.transform.childCount;
        for (int i = 0; i < children; ++i)
        {
            Transform child = folder.transform.GetChild(i);

            if (!child.gameObject.activeInHierarchy)
            {
                // only worry about active enemies
                continue;
            }

            UpdateEnemyShaderQuality(child, msg.mHigh);
        }
    }

    public static void UpdateEnemyShaderQuality(Transform enemy, bool on)
    {
        Renderer[] renderers = enemy.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            UpdateShadowQuality(r, on);
        }
    }

    public static void SetShaderQuality(Renderer renderer)
    {
        bool high = Persistence.Instance.GetShaderQuality();
        UpdateShadowQuality(renderer, high);
    }

    private static void UpdateShadowQuality(Renderer renderer, bool high)
    {
        // Looks up the shader pair on the game's script object, so these static helpers do nothing
        // if that component is absent.
        ShaderManager m = Game.Instance.Script.GetComponent<ShaderManager>();

        if (m == null)
        {
            return;
        }

        // sharedMaterials changes the material assets themselves, so every renderer sharing a
        // material switches too.
        foreach (Material m2 in renderer.sharedMaterials)
        {
            m2.shader = high ? m.HighQuality : m.LowQuality;
        }
    }
}
