// Stand-in for the Unity engine's Texture, Texture2D and RenderTexture (UnityEngine): sizes and pixel
// values are held in memory; nothing is rendered, so reading pixels from a render texture gives black.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        int mWidth;
        int mHeight;

        public virtual int width { get { return mWidth; } set { mWidth = value; } }
        public virtual int height { get { return mHeight; } set { mHeight = value; } }
    }

    public class Texture2D : Texture
    {
        Color[] mPixels;

        public Texture2D(int width, int height)
        {
            base.width = Math.Max(1, width);
            base.height = Math.Max(1, height);
            mPixels = new Color[base.width * base.height];
        }

        public override int width { get { return base.width; } set { Resize(value, height); } }
        public override int height { get { return base.height; } set { Resize(width, value); } }

        public bool Resize(int width, int height)
        {
            base.width = Math.Max(1, width);
            base.height = Math.Max(1, height);
            mPixels = new Color[base.width * base.height];
            return true;
        }

        int Index(int x, int y)
        {
            // Clamped addressing, as with the engine's default wrap mode for reads.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return y * width + x;
        }

        public Color GetPixel(int x, int y) { return mPixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) mPixels[y * width + x] = color;
        }
        public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != mPixels.Length) throw new ArgumentException("SetPixels: wrong number of pixels");
            Array.Copy(colors, mPixels, colors.Length);
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        /// <summary>Copies a region of the active render target into the texture; no renderer, so it is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++) SetPixel(destX + x, destY + y, Color.black);
            }
        }
    }

    public class RenderTexture : Texture
    {
        bool mCreated;

        /// <summary>Where ReadPixels reads from; null for the screen.</summary>
        public static RenderTexture active;

        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public bool Create() { mCreated = true; return true; }
        public void Release() { mCreated = false; }
        public bool IsCreated() { return mCreated; }
    }
}
