/*
 * Scrolls the main texture of each child mesh's material so the fog layers appear to drift. On
 * Start, InitFog builds one MaterialAnimator per child MeshRenderer and gives it a random
 * horizontal rate that shrinks with the renderer's distance along z. Only objects named exactly
 * GroundFog also get a slow vertical rate. Each frame, Update advances every animator by
 * TimeManager's frame time, and each animator writes its accumulated offset to its material.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//----------------------------------------------------------------------------
public class Fog : MonoBehaviour
{
    //----------------------------------------------------------------------------
    public class MaterialAnimator
    {
        //----------------------------------------------------------------------------
        public class Params
        {
            /// <summary>
            /// Texture-coordinate units added per second of frame time.
            /// </summary>
            public float mRate      = 0.0f;
            /// <summary>
            /// Running offset that Update adds to and then writes as the texture offset.
            /// </summary>
            public float mOffset    = 0.0f;
        }

        public Material mMaterial               = null;
        private Params  mX                      = new Params();
        private Params  mY                      = new Params();

        //----------------------------------------------------------------------------
        public void Init(Material mat, float rateX, float rateY)
        {
            mMaterial       = mat;
            mX.mRate        = rateX;
            mY.mRate        = rateY;

            // A random horizontal start keeps layers that share a texture out of step, while
            // vertical scrolling always starts at zero.
            mX.mOffset      = UnityEngine.Random.RandomRange(0.0f, 1.0f);
            mY.mOffset      = 0.0f;
        }

        //----------------------------------------------------------------------------
        public void Update()
        {
            // Scaling by frame seconds makes the drift independent of frame rate. For example, a
            // rate of 0.02 with dtSec 0.016 adds 0.00032 per frame.
            mX.mOffset  += TimeManager.Instance.dtSec * mX.mRate;
            mY.mOffset  += TimeManager.Instance.dtSec * mY.mRate;

            Vector2 xy   = new Vector2(mX.mOffset, mY.mOffset);

            // The offset still accumulates when there is no material; only the write is skipped.
            if (mMaterial != null)
            {
                mMaterial.SetTextureOffset("_MainTex", xy);
            }
        }
    }
    
    //----------------------------------------------------------------------------
    private List<MaterialAnimator> mMaterials  = new List<MaterialAnimator>();

    //--------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        InitFog();
    }

    //--------------------------------------------------------------------------
    private void InitFog()
    {
        // get all of materials used from all of the renderers...
        // store off so that we can adjust the offset...
        MeshRenderer[]  renderers   = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            // The comparison is exact and case-sensitive, so "groundfog" gets no vertical drift.
            bool            isGroundFog  = (string.Compare(renderer.gameObject.name, "GroundFog") == 0);
            MaterialAnimator        entry       = new MaterialAnimator();
            // renderer.material gives each renderer its own material instance, so the offsets
            // don't spread to other objects. For example, a draw of 0.6 at z = 10 gives rateX =
            // 0.6 / 30 = 0.02, so farther layers move more slowly. Ground fog adds a rateY between
            // 0.01 and 0.03.
            entry.Init(renderer.material, UnityEngine.Random.Range(0.4f, 0.8f) / Mathf.Abs(renderer.transform.position.z * 3.0f),  isGroundFog ? UnityEngine.Random.Range(0.01f, 0.03f) : 0.0f);
            mMaterials.Add(entry);
        }
    }

    //--------------------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        // Every animator advances once per frame, in the order the renderers were found.
        foreach (MaterialAnimator mat in mMaterials)
        {
            mat.Update();
        }
    }
}
