using UnityEngine;

/*
 * The assumption is the ability to modify the frame of the face is intended for cartoony/stylized effects and not
 * intricate facial expressions.  Therefore, the material that is target of this script is assumed to have a transparency
 * for its visibility in the game.
 * 
 * The way this works is the CharacterFace expects a "Face" material on the mesh of its character.  It will pull the mainTexture
 * on that material as a reference so that given the width of the texture reference it can divide it into increments along the x axis
 * by the SheetWidth value.  It will then use the mainTextureOffset of the Face material to animate between the different stages of the face
 * sprite sheet.  Therefore one must also ensure that a matching facesheet texture resides in the same directory structure as the material.
 * 
 */

public class CharacterFace : MonoBehaviour 
{
    // set to a true value if you want the facial expressions to animate continuously for testing purposes
    public bool TestFrames = false;
    public float TestFrameTime = 1.0f;

    // signal to the manager the target object with the material that will animated
    public GameObject TargetObject = null;

    private const string kFaceSheetPath = "textures/character/";
    private const string kFaceSheetSuffix = "facesheet";
    /// <summary>
    /// Base name for face sheets; a per-texture suffix is appended and this bare name is the
    /// fallback.
    /// </summary>
    private const string kFallbackFaceSheetResourceName = kFaceSheetPath + kFaceSheetSuffix;

    // state
    private int mCurFrame = 0;
    private float mFrameScale = 1.0f;
    private int mFrameCount = 0;
    private Material mFaceMaterial = null;
	
    private StateTimer mTimer = new StateTimer(false);

	#region Unity Events
    void Start()
    {
    }
    #endregion Unity Events

    public void Init(GameObject target)
    {
        if (TargetObject == null)
        {
            TargetObject = target;
        }

        if (TargetObject != null)
        {
            InitFrames();
        }
    }
    
    private Texture2D LoadFacesheetTextureFromExistingMaterial(Material mat)
    {
        // check the name of the target material, should have 'face' in the name
        string matName = mat.name.ToLower();
        int index = matName.IndexOf("face");
        if (index == -1)
        {
            Dbg.Log("Character face material requires the name \"face\" in the name");
            return null;
        }

        // pull the texture on that material
        Texture tex = mat.mainTexture;
        // The name past the first four characters is used as the sheet suffix; names of four
        // characters or less use no suffix.
        string sheetSuffix = string.Empty;
        string fullTexName = tex.name.ToLower();
        if (fullTexName.Length > 4)
        {
            sheetSuffix = fullTexName.Substring(4);
        }

        // load the associated facesheet texture
        // the loaded facesheet not only MUST match the width, but MUST be the same for every model that has a face sheet attached to it
        // load facesheet 
        Texture2D tex2d = Resources.Load(kFallbackFaceSheetResourceName + sheetSuffix) as Texture2D;
        if (tex2d == null)
        {
            // Falls back to the shared sheet when no sheet matches this texture.
            tex2d = Resources.Load(kFallbackFaceSheetResourceName) as Texture2D;
        }
        return tex2d;
    }

    private void InitFrames()
    {
        MeshRenderer render = TargetObject.GetComponent<MeshRenderer>();
        if (render == null)
        {
            Dbg.Log("Character face requires a MeshRenderer");
            return;
        }

        Material[] mats = render.materials;
        // The face must be in the second material slot; slot 0 is left alone.
        if (mats.Count() <= 1)
        {
            Dbg.Log("Character face requires the second material slot");
            return;
        }

        // render.materials gives this renderer its own material instances, so frame offsets do not
        // change other characters sharing the material.
        mFaceMaterial = mats[1];
        Texture2D tex2d = LoadFacesheetTextureFromExistingMaterial(mFaceMaterial);

        if (tex2d != null)
        {            
            // The original texture's width is read before it is replaced, since that width is one
            // frame; a 1024 sheet over a 256 texture gives 4 frames and a scale of 0.25.
            Texture tex = mFaceMaterial.mainTexture;
            int frameWidth = tex.width;
            mFaceMaterial.mainTexture = tex2d;
            mFrameCount = Mathf.RoundToInt(tex2d.width / (float)frameWidth);
            mFrameScale = 1.0f / mFrameCount;
            mFaceMaterial.mainTextureScale = new Vector2(mFrameScale, 1.0f);

            // testing timer
            mTimer.SetTriggerTime(TestFrameTime);
        }

        mCurFrame = 0;
    }

    public void SetFrame(int frame)
    {
        // Without InitFrames succeeding the frame count is zero and the modulo below would divide
        // by zero.
        if (mFrameCount == 0)
        {
            Dbg.Log("Calling set frame when frame count has not been initialized");
            return;
        }

        // Frames wrap around, so frame 5 of 4 shows frame 1, while mCurFrame keeps the unwrapped
        // value.
        int actualFrame = frame % mFrameCount;
        if (mFaceMaterial != null)
        {
            // steps by the size of a single frame in x per animation frame (this should be done from the script attribute)
            mFaceMaterial.mainTextureOffset = new Vector2(actualFrame * mFrameScale, 0.0f);
        }
        mCurFrame = frame;
    }

    public int GetFrame()
    {
        return mCurFrame;
    }

    #region Testing functions
    void Update()
    {
        StepFramesSequential();
    }

    /// <summary>
    /// Only steps frames when TestFrames is set, using the game time delta and TestFrameTime.
    /// </summary>
    void StepFramesSequential()
    {
        if (TestFrames)
        {
            // test increment frame one by one
            if (mTimer.Update(TimeManager.Instance.dtSec) == true)
            {
                SetFrame(mCurFrame + 1);
                mTimer.SetTriggerTime(TestFrameTime);
                mTimer.ResetTimer(true);
            }
        }
    }
    #endregion Testing functions
}
