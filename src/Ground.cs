/*
 * Builds a randomly turned ground mesh under this object and gives it a random near-grey tint and
 * texture. Start loads the ground prefab from Resources, instantiates it with a box collider,
 * gives it a random yaw and parents it, then calls Reset. Reset can run again later to re-roll the
 * tint and texture without rebuilding the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ground : MonoBehaviour
{
    private GameObject mGround = null;
    public List<Texture2D> Textures = new List<Texture2D>();

    void Start()
    {
        GameObject groundPrefab = Resources.Load("models/env/ground_tess") as GameObject;

        mGround = GameObject.Instantiate(groundPrefab);
        mGround.AddComponent<BoxCollider>();
        mGround.transform.Rotate(Vector3.up, UnityEngine.Random.Range(0f, 360f));
        mGround.transform.parent = transform;

        Reset();
    }

    public void Reset()
    {
		// Until Start has run there is no mesh to restyle, so the call does nothing.
		if(mGround == null)
		{
			return;
		}

        Renderer renderer = mGround.GetComponent<Renderer>();
        if (renderer != null)
        {
            Color color = GetRandomColor();
            renderer.material.color = color;

            // Integer Range excludes its max, so the index is 0 to Count - 1.
            Texture2D tex = (Textures[UnityEngine.Random.RandomRange(0, Textures.Count)]);
            if (tex != null)
            {
                float scale = UnityEngine.Random.Range(3.5f, 4.5f);
                renderer.material.SetTextureScale("_MainTex", new Vector2(scale, scale));
                renderer.material.SetTexture("_MainTex", tex);
            }
        }
    }

    private Color GetRandomColor()
    {
        float offsetRange = 0.1f;

		float red = UnityEngine.Random.Range(-offsetRange, offsetRange);
		float green = UnityEngine.Random.Range(-offsetRange, offsetRange);
        float blue = UnityEngine.Random.Range(-offsetRange, offsetRange);
        // Each channel is this shared base plus its own offset of up to ±0.1, which keeps the
        // colour near grey; e.g. base 0.95 with offset 0.08 gives 1.03, clamped to 1.
        float baseValue = UnityEngine.Random.Range(0.3f, 1f);
        red += baseValue;
        green += baseValue;
        blue += baseValue;

        return new Color(Mathf.Clamp01(red), Mathf.Clamp01(green), Mathf.Clamp01(blue));
    }
}
