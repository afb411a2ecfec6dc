// Stand-in for the Unity engine's renderers, materials, shaders and meshes (UnityEngine,
// UnityEngine.Rendering): nothing is drawn; they hold their values. Renderer.material(s) follows the
// engine's instance rule: the first access gives the renderer its own copy of its shared material(s).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        /// <summary>The shader asset with this name (one object per name).</summary>
        public static Shader Find(string name)
        {
            Shader s;
            // Any name gives a shader in this stub, made on first request and then kept under that
            // name, unlike Unity, where Find returns null for a shader it cannot find.
            if (!sShaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader(name);
                sShaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
    }

    public class Material : Object
    {
        Shader mShader;
        Dictionary<string, object> mProps = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            mShader = shader;
        }

        public Material(Material source)
        {
            mShader = source.mShader;
            mProps = new Dictionary<string, object>(source.mProps);
            name = source.name;
        }

        public Shader shader { get { return mShader; } set { mShader = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }
        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        T Get<T>(string key, T fallback)
        {
            object v;
            return mProps.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        /// <summary>
        /// This stub returns true only for a property that was set on this material, unlike Unity,
        /// where HasProperty asks whether the material's shader defines the property.
        /// </summary>
        public bool HasProperty(string propertyName) { return mProps.ContainsKey(propertyName); }
        public void SetColor(string propertyName, Color value) { mProps[propertyName] = value; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetFloat(string propertyName, float value) { mProps[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetTexture(string propertyName, Texture value) { mProps[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTextureOffset(string propertyName, Vector2 value) { mProps[propertyName + "#offset"] = value; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "#offset", Vector2.zero); }
        public void SetTextureScale(string propertyName, Vector2 value) { mProps[propertyName + "#scale"] = value; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "#scale", Vector2.one); }
    }

    /// <summary>
    /// This stub mesh holds only a name, with no bounds, vertices or other mesh data as in Unity.
    /// </summary>
    public class Mesh : Object
    {
        public Mesh() { }
        public Mesh(string name) { this.name = name; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// The mesh getter hands back the shared mesh itself in this stub, unlike Unity, which
        /// gives the filter its own copy of the mesh on first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }

        protected internal override void OnCopiedFrom(Component source, Func<Object, Object> remap)
        {
            base.OnCopiedFrom(source, remap);
            sharedMesh = ((MeshFilter)source).sharedMesh;
        }
    }

    public class Renderer : Component
    {
        Material[] mMaterials = new Material[0];
        HashSet<Material> mOwned = NewSet();
        bool mEnabled = true;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public bool useLightProbes = true;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;

        public bool castShadows
        {
            get { return shadowCastingMode != ShadowCastingMode.Off; }
            set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
        }

        /// <summary>The asset materials; changing them changes every renderer that shares them.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])mMaterials.Clone(); }
            set
            {
                mMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                mOwned.Clear();
            }
        }

        public Material sharedMaterial
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set { SetSlot0(value, false); }
        }

        /// <summary>This renderer's own copies (made on first access).</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mMaterials.Length; i++) Own(i);
                return (Material[])mMaterials.Clone();
            }
            set
            {
                mMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                mOwned.Clear();
                foreach (Material m in mMaterials)
                {
                    if (m != null) mOwned.Add(m);
                }
            }
        }

        public Material material
        {
            get { return mMaterials.Length > 0 ? Own(0) : null; }
            set { SetSlot0(value, true); }
        }

        static HashSet<Material> NewSet() { return new HashSet<Material>(ReferenceEqualityComparer.Instance); }

        void SetSlot0(Material m, bool owned)
        {
            if (mMaterials.Length == 0) mMaterials = new Material[1];
            mOwned.Remove(mMaterials[0]);
            mMaterials[0] = m;
            if (owned && m != null) mOwned.Add(m);
        }

        Material Own(int i)
        {
            Material m = mMaterials[i];
            if (m != null && !mOwned.Contains(m))
            {
                m = new Material(m);
                m.name = m.name + " (Instance)";
                mMaterials[i] = m;
                mOwned.Add(m);
            }
            return m;
        }

        protected internal override void OnCopiedFrom(Component source, Func<Object, Object> remap)
        {
            base.OnCopiedFrom(source, remap);
            Renderer r = (Renderer)source;
            // The copy shares the source's materials until it asks for its own.
            mMaterials = (Material[])r.mMaterials.Clone();
            mOwned = NewSet();
            mEnabled = r.mEnabled;
            shadowCastingMode = r.shadowCastingMode;
            receiveShadows = r.receiveShadows;
            useLightProbes = r.useLightProbes;
            reflectionProbeUsage = r.reflectionProbeUsage;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform rootBone;
        Transform[] mBones = new Transform[0];

        public Transform[] bones
        {
            get { return (Transform[])mBones.Clone(); }
            set { mBones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        protected internal override void OnCopiedFrom(Component source, Func<Object, Object> remap)
        {
            base.OnCopiedFrom(source, remap);
            SkinnedMeshRenderer r = (SkinnedMeshRenderer)source;
            sharedMesh = r.sharedMesh;
            rootBone = r.rootBone == null ? null : (Transform)remap(r.rootBone);
            mBones = new Transform[r.mBones.Length];
            for (int i = 0; i < mBones.Length; i++)
            {
                mBones[i] = r.mBones[i] == null ? null : (Transform)remap(r.mBones[i]);
            }
        }
    }
}
