// Stand-in for the Unity engine's Camera, Light and QualitySettings (UnityEngine): the camera does real
// perspective / orthographic projection math between world, screen (Screen.width x Screen.height, or its
// target texture) and viewport points from its transform; Render draws nothing. Light and
// QualitySettings hold their values.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }
    public enum LightShadows { None, Hard, Soft }
    public enum ShadowQuality { Disable, HardOnly, All }

    public class Camera : Behaviour
    {
        float mAspect = -1f;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        /// <summary>Normalized viewport rectangle on the target.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged "MainCamera" in the scene, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth, h = TargetHeight;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
            set
            {
                float w = TargetWidth, h = TargetHeight;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        /// <summary>Width over height of the view, unless set.</summary>
        public float aspect
        {
            get
            {
                if (mAspect > 0f) return mAspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { mAspect = value; }
        }
        public void ResetAspect() { mAspect = -1f; }

        public void Render() { }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        Vector2 HalfExtent()
        {
            float hy = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(hy * aspect, hy);
        }

        /// <summary>Viewport x, y in 0..1; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtent();
            float scale = orthographic ? 1f : (Mathf.Abs(local.z) > 1e-6f ? 1f / local.z : 1e6f);
            return new Vector3(local.x * scale / half.x * 0.5f + 0.5f, local.y * scale / half.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent();
            float scale = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x * scale, (position.y - 0.5f) * 2f * half.y * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        /// <summary>Ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : (near - transform.position).normalized;
            return new Ray(near, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        protected internal override void OnCopiedFrom(Component source, Func<Object, Object> remap)
        {
            base.OnCopiedFrom(source, remap);
            Camera c = (Camera)source;
            mAspect = c.mAspect;
            fieldOfView = c.fieldOfView;
            nearClipPlane = c.nearClipPlane;
            farClipPlane = c.farClipPlane;
            orthographic = c.orthographic;
            orthographicSize = c.orthographicSize;
            depth = c.depth;
            cullingMask = c.cullingMask;
            clearFlags = c.clearFlags;
            backgroundColor = c.backgroundColor;
            targetTexture = c.targetTexture;
            rect = c.rect;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public LightShadows shadows = LightShadows.None;
        public float shadowStrength = 1f;

        protected internal override void OnCopiedFrom(Component source, Func<Object, Object> remap)
        {
            base.OnCopiedFrom(source, remap);
            Light l = (Light)source;
            intensity = l.intensity;
            color = l.color;
            shadows = l.shadows;
            shadowStrength = l.shadowStrength;
        }
    }

    /// <summary>The engine's quality levels (its default list); the level chooses the shadow quality.</summary>
    public static class QualitySettings
    {
        static readonly string[] kNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int sLevel = 2;

        public static ShadowQuality shadows = ShadowQuality.HardOnly;
        public static float shadowDistance = 20f;

        public static string[] names { get { return (string[])kNames.Clone(); } }

        public static int GetQualityLevel() { return sLevel; }

        /// <summary>
        /// The shadow quality and shadow distance come from a fixed rule here, and
        /// applyExpensiveChanges is ignored. Levels 0 and 1 disable shadows with distance 0. Level
        /// 2 is hard shadows only, at 20. Higher levels use all shadows at 20 per level above 1, so
        /// level 5 gives 80. Unity instead applies the values stored for each level in the
        /// project's quality settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            sLevel = Mathf.Clamp(index, 0, kNames.Length - 1);
            shadows = sLevel < 2 ? ShadowQuality.Disable : (sLevel == 2 ? ShadowQuality.HardOnly : ShadowQuality.All);
            shadowDistance = sLevel < 2 ? 0f : 20f * (sLevel - 1);
        }
    }

    /// <summary>Media statics back to start-up values (for PlayerRuntime.Reset).</summary>
    internal static class MediaStatics
    {
        internal static void Reset()
        {
            QualitySettings.SetQualityLevel(2);
            RenderTexture.active = null;
        }
    }
}
