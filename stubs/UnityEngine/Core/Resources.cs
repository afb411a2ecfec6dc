// Stand-in for the Unity engine's Resources, TextAsset and LayerMask (UnityEngine): assets registered by the player
// (placeholder art) or text files under PlayerRuntime.ResourcesFolder; named layers for masks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] kExtensions = { ".txt", ".json", ".xml", ".bytes", ".cfg", "" };
        static readonly Dictionary<string, Object> mAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, TextAsset> mTexts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);

        internal static void Register(string path, Object asset)
        {
            if (asset is GameObject go && go.transform.parent == null)
                go.mPrefab = true;
            mAssets[path] = asset;
        }

        internal static void Clear()
        {
            mAssets.Clear();
            mTexts.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (mAssets.TryGetValue(path, out Object asset) && Object.Alive(asset) && systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return null;
            if (mTexts.TryGetValue(path, out TextAsset text))
                return text;
            foreach (string ext in kExtensions)
            {
                string file = Path.Combine(PlayerRuntime.ResourcesFolder ?? "", path + ext);
                if (File.Exists(file))
                    return mTexts[path] = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;

        public TextAsset() : this("", new byte[0]) { }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            mBytes = bytes;
        }

        public byte[] bytes { get { return mBytes; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(mBytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() { return text; }
    }

    public struct LayerMask
    {
        static readonly string[] mNames = new string[32];
        int mMask;

        static LayerMask() { Reset(); }

        internal static void Reset()
        {
            Array.Clear(mNames, 0, mNames.Length);
            mNames[0] = "Default";
            mNames[1] = "TransparentFX";
            mNames[2] = "Ignore Raycast";
            mNames[4] = "Water";
            mNames[5] = "UI";
        }

        internal static void Define(int layer, string name) { mNames[layer] = name; }

        public int value { get { return mMask; } set { mMask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.mMask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { mMask = mask }; }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(mNames, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? mNames[layer] ?? "" : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
