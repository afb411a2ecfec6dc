/*
 * Shows the character roster as models on a flattened ring around this object and lets the player
 * spin it, tracking the model nearest the front angle of pi. Init must come before Activate(true),
 * which builds one model per catalog entry, 45 degrees apart starting at pi, and then applies each
 * saved CharacterCfg. Drag input calls UpdateTurnTable, and SpringSnapToClosestFixedAngle eases
 * the front model onto pi during Update. Changes of the front model are published, and incoming
 * mesh and color messages edit only that model and save its look.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurnTable : MonoBehaviour, IHandle<CharacterMenuMessages.MeshChangeMessage>, IHandle<CharacterMenuMessages.ColorChangeMessage>, IHandle<CharacterMenuMessages.RequestSelectedCharacterUpdateMessage>
{
    /// <summary>
    /// Pairs a spawned model with its customization data and its ring angle in radians. At pi the
    /// model is front and center; angles outside 0..2pi are clamped for placement and skipped when
    /// the front model is chosen.
    /// </summary>
    public class TurntableObject
    {
        public CustomCharacterDataEx mCustomChar;
        public float mAngle;
        public GameObject mObject;

        public TurntableObject(CustomCharacterDataEx customChar, float angle, GameObject obj)
        {
            mCustomChar = customChar;
            mAngle = angle;
            mObject = obj;
        }//TurntableObject
    }//class TurntableObject

    /// <summary>
    /// Ring center, taken from this object's world position in Start.
    /// </summary>
    private Vector3 mOrigin = new Vector3();
    /// <summary>
    /// Sideways radius of the ring; depth uses half of it, so the ring is an ellipse 3.4 units wide
    /// and 1.7 deep.
    /// </summary>
    private float mRadius = 1.7f;
    /// <summary>
    /// Lets Activate ignore repeated calls with the same value, so models are never built twice.
    /// </summary>
    private bool mIsActive = false;

    private List<TurntableObject> mObjects = new List<TurntableObject>();

    private static Color kDefaultHairColor = NGUIMath.HexToColor(0x231C16FF);
    private static Color kDefaultSkinColor = NGUIMath.HexToColor(0xD3AF79FF);
    private static Color kDefaultCostumeColor = Color.white;

    public static float[] kFixedAngles = { 0.0f, MathUtils.QUARTER_PI, MathUtils.HALF_PI, 3.0f * MathUtils.QUARTER_PI, MathUtils.PI, 5.0f * MathUtils.QUARTER_PI, 3.0f * MathUtils.HALF_PI, 7.0f * MathUtils.QUARTER_PI };
    private static int kMaxDisplayedObjects = 8;
    /// <summary>
    /// 2pi / 8 = pi/4 between neighbours. Starting at pi, only the first five models fit within
    /// 2pi; later ones are clamped to the back position until rotation brings them into range.
    /// </summary>
    private static float kIncAngle = MathUtils.TWO_PI / kMaxDisplayedObjects;

    private CharacterCatalog mCatalog;
    private CharacterFilter mFilter;
    private CharacterCfg mCfg;

    /// <summary>
    /// Model being eased onto pi by UpdateSpringSnap; null while no snap is in progress.
    /// </summary>
    private TurntableObject mSnapTurntableObject = null;

    /// <summary>
    /// In-range model nearest pi, refreshed every Update; all mesh and color messages target it.
    /// </summary>
    private TurntableObject mFrontAndCenterObject = null;
	
    /////////////////////////////////////////////////////////////////////////////
    /// BEHAVIORS
	
    private void Start()
    {
        // Paired with the Unsubscribe in OnDestroy so the messenger stops calling this table once
        // it is destroyed.
        Game.Messenger.Subscribe(this);
        mOrigin = gameObject.transform.position;
    }//Start

    private void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }//OnDestroy

    /// <summary>
    /// mFilter is passed to the catalog only when replacement meshes are looked up.
    /// </summary>
    public void Init(CharacterCatalog catalog, CharacterCfg cfg, CharacterFilter filter)
    {
        mCatalog = catalog;
        mFilter = filter;
        mCfg = cfg;
    }

    // Since there are variations of inclusive and exclusive custom characters, 
    // this function picks the first model, should make sure to only put one model per prefab
    private GameObject GetFirstGameObject(string rigId, string charId)
    {
        CostumeObjectMap objMap = mCatalog.GetPrefabsOfType(rigId, charId, CharacterCatalog.PrefabType.Model);
        if (objMap.Count > 0)
        {
            GameObject go;
            if (objMap.TryGetValue(objMap.Keys.First(),out go) == false)
            {
                return null;
            }
            // The copy is spawned unparented at (0,0,3); CreateModels reparents and places it
            // right after.
            return GameObject.Instantiate(go.gameObject, new Vector3(0.0f, 0.0f, 3.0f), Quaternion.identity) as GameObject;
        }

        return null;
    }//GetFirstGameObject

    /// <summary>
    /// Builds one TurntableObject per character definition in catalog order. The first sits at pi
    /// and each next one is pi/4 further on, so the third sits at 1.5pi. Each model starts with
    /// default colors and the shared IAP unlock flag; ConfigureModels then applies saved settings.
    /// </summary>
    private void CreateModels()
    {
        CharacterCatalog.CharacterDefList characterDefList = mCatalog.GetCharacterDefList();

        float curTurnAngle = MathUtils.PI;
        foreach (var characterDef in characterDefList)
        {
            GameObject obj = GetFirstGameObject(characterDef.mRigId, characterDef.mCharId);
            Dbg.Assert(obj != null, "Make sure the hero model layer is exported from Blender");
            obj.transform.parent = this.transform;

            Transform headTr = GameUtils.GetTransformWithName(obj.transform, "head", GameUtils.StringMatch.Leading);
            Dbg.Assert(headTr != null, "Make sure the hero model layer is exported from Blender");
            GameUtils.ResetChildTransforms(headTr);

            CustomCharacterData customChar = mCatalog.GetDefaultCustomCharacterData(characterDef.mRigId, characterDef.mCharId);
            CustomCharacterDataEx characterEx = new CustomCharacterDataEx(customChar);

            characterEx.mHairColor = kDefaultHairColor;
            characterEx.mSkinColor = kDefaultSkinColor;
            characterEx.mCostumeColor = kDefaultCostumeColor;
            characterEx.mUnlocked = Persistence.Instance.IsIAPUnlocked();

            TurntableObject newObj = new TurntableObject(characterEx, curTurnAngle, obj);
            SetColor(newObj);
            SetTurntableObjectPosition(newObj);

            mObjects.Add(newObj);

            curTurnAngle += kIncAngle;
        }
    }//CreateModels

    private void ConfigureModels()
    {
        foreach (TurntableObject heroModel in mObjects)
        {
            ConfigureModel(heroModel);
            SetTurntableObjectPosition(heroModel);
        }
    }

    // Setup the hero model using character configuration
    private void ConfigureModel(TurntableObject hero)
    {
        // Characters with no saved params keep the defaults set in CreateModels.
        CharacterCfg.Params cfg = mCfg.GetParams(hero.mCustomChar.mRigId, hero.mCustomChar.mCharacterId);
        if (cfg == null)
        {
            return;
        }

        Dbg.Log("character", "Load: [" + hero.mCustomChar.mRigId + "." + hero.mCustomChar.mCharacterId + "] " + cfg.Encode());

        // hair color
        if (hero.mCustomChar.mHairColor != cfg.mHairColor)
        {
            SetColor(hero, new CharacterMenuMessages.ColorChangeMessage(
                CharacterMenuMessages.ColorChangeMessage.Target.Hair,
                cfg.mHairColor, false));
        }

        // skin color
        if (hero.mCustomChar.mSkinColor != cfg.mSkinColor)
        {
            // Skin color tints both the body's skin materials and the head mesh, so both targets
            // are applied.
            SetColor(hero, new CharacterMenuMessages.ColorChangeMessage(
                CharacterMenuMessages.ColorChangeMessage.Target.Skin,
                cfg.mSkinColor, false));
            SetColor(hero, new CharacterMenuMessages.ColorChangeMessage(
                CharacterMenuMessages.ColorChangeMessage.Target.Head,
                cfg.mSkinColor, false));
        }

        // costume color
        if (hero.mCustomChar.mCostumeColor != cfg.mCostumeColor)
        {
            SetColor(hero, new CharacterMenuMessages.ColorChangeMessage(
                CharacterMenuMessages.ColorChangeMessage.Target.Costume,
                cfg.mCostumeColor, false));
        }

        // hair, head and body models
        UpdateMeshChangeFromConfig(hero, CharacterCatalog.PrefabType.Hair, hero.mCustomChar.mHairCostumeId, cfg.mHairId);
        UpdateMeshChangeFromConfig(hero, CharacterCatalog.PrefabType.Head, hero.mCustomChar.mHeadCostumeId, cfg.mHeadId);
        UpdateMeshChangeFromConfig(hero, CharacterCatalog.PrefabType.Body, hero.mCustomChar.mBodyCostumeId, cfg.mBodyId);
    }//ConfigureModel

    /// <summary>
    /// Swaps in the saved costume only if the player is entitled to it, or if it belongs to no
    /// occasion or to the current one. The out value is discarded. Ids are compared ignoring case,
    /// so an id differing only in case counts as already applied.
    /// </summary>
    private void UpdateMeshChangeFromConfig(TurntableObject hero, CharacterCatalog.PrefabType prefabType, string curCostumeId, string configCostumeId)
    {
        int dummy = 0;
        bool isCustomEntitled = EntitlementManager.Instance.IsEntitledToCostume(hero.mCustomChar.mRigId, hero.mCustomChar.mCharacterId, configCostumeId, prefabType, out dummy);

        Occasion occasion = OccasionManager.Instance.GetCurrentOccasion();
        bool isInspiredAllowed = IsPrefabAllowedForOccasion(configCostumeId, occasion);

        bool isCostumeEntitled = (isCustomEntitled || isInspiredAllowed);
        if (isCostumeEntitled)
        {
            if (string.Compare(curCostumeId, configCostumeId, true) != 0)
            {
                UpdateMeshChange(hero, prefabType, configCostumeId);
            }
        }
    }//UpdateMeshChangeFromConfig

    /// <summary>
    /// An id with an occasion prefix passes only while that occasion is current, compared ignoring
    /// case. With no current occasion the prefix is compared to an empty string, so every prefixed
    /// costume is refused.
    /// </summary>
    private bool IsPrefabAllowedForOccasion(string costumeId, Occasion occasion)
    {
        string occasionPrefix = CharacterCatalog.GetSpecialOccasionId(costumeId);

        //if we don't find an occasion prefix then the costume is valid to be displayed
        if (occasionPrefix == string.Empty)
        {
            return true;
        }

        string occasionId = (occasion != null) ? occasion.mId : string.Empty;
        if (string.Compare(occasionId, occasionPrefix, true) != 0)
        {
            return false;
        }

        return true;
    }//IsPrefabAllowedForOccasion

    // Update character configuration based on given character object
    private void UpdateCharacterConfig(TurntableObject obj)
    {
        if (mCfg == null)
        {
            return;
        }

        CustomCharacterDataEx charData = obj.mCustomChar;
        // Snapshots the character's current ids and colors into new Params and hands them to
        // SetParams for this rig and character.
        CharacterCfg.Params cfg = new CharacterCfg.Params(charData);
        mCfg.SetParams(charData.mRigId,charData.mCharacterId, cfg);

        Dbg.Log("character", "Save: [" + charData.mRigId + "." + charData.mCharacterId + "] " + cfg.Encode());
    }//UpdateCharacterConfig

    /// <summary>
    /// Destroys every child of this transform, not only the models in mObjects. Object.Destroy
    /// takes effect at frame end, so childCount and the indices stay valid during the loop.
    /// </summary>
    private void DestroyModels()
    {
        int childCount = transform.childCount;

        for (int i = childCount - 1; i >= 0; --i)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }

        mObjects.Clear();
    }//DestroyModels

    /// <summary>
    /// Builds or tears down models only when the state flips.
    /// </summary>
    public void Activate(bool active)
    {
        if (active != mIsActive)
        {
            if (active)
            {
                CreateModels();
                ConfigureModels();
            }
            else
            {
                DestroyModels();
            }
        }
        mIsActive = active;
    }//Activate

    /// <summary>
    /// Rotates all models by change radians. The whole step is refused when the first model is
    /// already at or past pi and change is positive, or the last is at or before pi and change is
    /// negative, so the roster stops at either end. With the first model at pi, +0.1 is ignored and
    /// -0.1 moves every model.
    /// </summary>
    public void UpdateTurnTable(float change)
    {
        if (mObjects.IsEmpty())
        {
            return;
        }

        // List order is creation order, so index 0 holds the smallest angle and the last index the
        // largest; moving every angle together keeps that true.
        TurntableObject minAngleObj = mObjects[0];
        TurntableObject maxAngleObj = mObjects[mObjects.Count - 1];

        if ((minAngleObj.mAngle >= MathUtils.PI && change > 0.0f) || (maxAngleObj.mAngle <= MathUtils.PI && change < 0.0f))
        {
            return;
        }

        foreach(TurntableObject obj in mObjects)
        {
            obj.mAngle += change;
            SetTurntableObjectPosition(obj);
        }
    }//UpdateTurnTable

    /// <summary>
    /// Turns the ring at one radian per second toward placing the snap model at pi. When a step
    /// crosses pi the direction sign flips, and a second step removes the overshoot so the model
    /// lands exactly on pi and the snap ends. At 3.1 with dt 0.05 the model reaches 3.15, which is
    /// past pi by about 0.0084, so it is pulled back by that amount.
    /// </summary>
    private void UpdateSpringSnap(float dtSec)
    {
        if (mSnapTurntableObject != null)
        {
            float curAngle = Mathf.Clamp(mSnapTurntableObject.mAngle, 0.0f, MathUtils.TWO_PI);
            int curDir = (curAngle < MathUtils.PI) ? 1 : -1;
            int newDir;

            float turnChange = dtSec * curDir;
            UpdateTurnTable(turnChange);

            curAngle = Mathf.Clamp(mSnapTurntableObject.mAngle, 0.0f, MathUtils.TWO_PI);
            newDir = (curAngle < MathUtils.PI) ? 1 : -1;

            if ((curDir + newDir) == 0)
            {
                float diffAngle = Mathf.Abs(curAngle - MathUtils.PI);
                turnChange = diffAngle * newDir;
                UpdateTurnTable(turnChange);
                mSnapTurntableObject = null;
            }
        }
    }//UpdateSpringSnap

    /// <summary>
    /// Returns the in-range model nearest pi. Ties keep the earlier model because the comparison is
    /// strict. Returns null if the list is empty or every model is out of range.
    /// </summary>
    private TurntableObject FindClosestFrontAndCenterTurntableObject()
    {
        TurntableObject retValue = null;
        float minAngle = float.MaxValue;

        foreach (TurntableObject obj in mObjects)
        {
            if (obj.mAngle < 0.0f || obj.mAngle > MathUtils.TWO_PI)
            {
                continue;
            }

            float diffAngle = Mathf.Abs(MathUtils.PI - obj.mAngle);
            if (diffAngle < minAngle)
            {
                retValue = obj;
                minAngle = diffAngle;
            }
        }
        return retValue;
    }//FindClosestFrontAndCenterTurntableObject

    /// <summary>
    /// Only arms the snap; UpdateSpringSnap moves the ring over later frames. Nothing happens when
    /// no model is front and center.
    /// </summary>
    public void SpringSnapToClosestFixedAngle()
    {
        mSnapTurntableObject = mFrontAndCenterObject;
    }

    /// <summary>
    /// Maps the clamped angle onto the ellipse as x = -sin(a)*1.7 and z = cos(a)*0.85, so pi gives
    /// (0, 0, -0.85) from the origin and pi/2 gives (-1.7, 0, 0). The model is turned by pi - a
    /// about up, so the front model has zero rotation. Each call starts a lighting coroutine.
    /// </summary>
    private void SetTurntableObjectPosition(TurntableObject obj)
    {

        float angle = Mathf.Clamp(obj.mAngle, 0.0f, MathUtils.TWO_PI);

        float x = -Mathf.Sin(angle) * mRadius;
        float z = Mathf.Cos(angle) * mRadius * 0.5f;
        Vector3 off = new Vector3(x, 0.0f, z);

        Vector3 objPos = mOrigin + off;
        Quaternion objRot = Quaternion.AxisAngle(Vector3.up, -angle + MathUtils.PI);

        obj.mObject.transform.position = objPos;
        obj.mObject.transform.localRotation = objRot;
        StartCoroutine(DoSetLightLevel(obj.mObject, angle));
        
    }//SetTurntableObjectPosition

    private IEnumerator DoSetLightLevel(GameObject obj, float angle)
    {
        // NOTE we must wait a frame before setting the pos or else NGUI will mess it up    
        yield return new WaitForEndOfFrame();
        SetLightLevel(obj, angle);
    }

    /// <summary>
    /// Full light of 1 between pi/2 and 3pi/2, falling linearly toward the back. Below pi/2 the
    /// level is 4a/pi - 1, which gives 0 at pi/4 and -1 at 0. Above 3pi/2 it is 7 - 4a/pi, reaching
    /// -1 at 2pi.
    /// </summary>
    private void SetLightLevel(GameObject obj, float angle)
    {
        // The model may have been destroyed during the frame wait, for instance by DestroyModels.
        if (obj == null)
        {
            return;
        }

        float lightLevel = 1.0f;

        if (angle < MathUtils.HALF_PI)
        {
            lightLevel = (4.0f / MathUtils.PI) * angle - 1.0f;
        }
        else if (angle > 3.0f * MathUtils.HALF_PI)
        {
            lightLevel = (-4.0f / MathUtils.PI) * angle + 7.0f;
        }

        List<Transform> parts = new List<Transform>();
        // Every model needs children whose names start with body, head and hair, each with a
        // Renderer.
        parts.Add(GameUtils.GetTransformWithName(obj.transform, "body", GameUtils.StringMatch.Leading));
        parts.Add(GameUtils.GetTransformWithName(obj.transform, "head", GameUtils.StringMatch.Leading));
        parts.Add(GameUtils.GetTransformWithName(obj.transform, "hair", GameUtils.StringMatch.Leading));

        foreach (Transform part in parts)
        {
             // Renderer.materials yields this renderer's own material instances, so only this
             // model's light level changes.
             Renderer renderer = part.GetComponent<Renderer>();
             foreach (Material mat in renderer.materials)
             {
                 mat.SetFloat("_LightLevel", lightLevel);
             }
        }
    }//SetLightLevel

    /// <summary>
    /// Publishes the selection only when the front model changes, sending null data when no model
    /// is in range, and then advances any snap by this frame's time.
    /// </summary>
    private void Update()
    {
        TurntableObject frontAndCenterObject = FindClosestFrontAndCenterTurntableObject();
        if (mFrontAndCenterObject != frontAndCenterObject)
        {
            mFrontAndCenterObject = frontAndCenterObject;
            CustomCharacterDataEx charData = (mFrontAndCenterObject != null) ? mFrontAndCenterObject.mCustomChar : null;
            Game.Messenger.Publish(new CharacterMenuMessages.SelectedCharacterUpdateMessage(charData));
        }

        UpdateSpringSnap(Time.deltaTime);
    }//Update

	/////////////////////////////////////////////////////////////////////////////
	/// CHANGE FUNCS

    private GameObject UpdateMeshChange(TurntableObject ttObj, CharacterCatalog.PrefabType prefabType, string id)
    {
        // Picks the prefab for id from the filtered catalog map, falling back to its first entry
        // when id is empty or not listed. Hair and head replace the child mesh with a tinted new
        // instance under the same parent. Body copies the mesh and materials into the existing
        // skinned renderer, keeping that renderer's bone setup. The stored costume id becomes id
        // as given.
        CustomCharacterDataEx charData = ttObj.mCustomChar;
        CostumeObjectMap prefabMap = mCatalog.GetPrefabsOfType(charData.mRigId, charData.mCharacterId, prefabType, mFilter);
        
        // First() throws on an empty map, so the catalog must offer at least one prefab of this
        // type.
        KeyValuePair<string, GameObject> defaultItem = prefabMap.First();
        GameObject curMeshPrefab = defaultItem.Value;
        if (!id.IsEmpty() && prefabMap.ContainsKey(id))
        {
            curMeshPrefab = prefabMap[id];
        }
        
        GameObject cachedObject = ttObj.mObject;

        if (prefabType == CharacterCatalog.PrefabType.Hair)
        {
            Transform hairTransform = GameUtils.GetTransformWithName(cachedObject.transform, "hair", GameUtils.StringMatch.Leading);
            if (hairTransform == null)
            {
                return null;
            }
            GameObject newHairMesh = GameObject.Instantiate(curMeshPrefab);
            newHairMesh.transform.parent = hairTransform.parent;
            GameUtils.ResetTransform(newHairMesh.transform, false);
            MeshRenderer renderer = newHairMesh.GetComponent<MeshRenderer>();
            renderer.material.color = charData.mHairColor;
            Object.DestroyObject(hairTransform.gameObject);

            charData.mHairCostumeId = id;
            return newHairMesh;
        }
        else if (prefabType == CharacterCatalog.PrefabType.Head)
        {
            Transform oldHeadMesh = GameUtils.GetTransformWithName(cachedObject.transform, "head", GameUtils.StringMatch.Leading);
            if (oldHeadMesh == null)
            {
                return null;
            }
            GameObject newHeadMesh = GameObject.Instantiate(curMeshPrefab);
            newHeadMesh.transform.parent = oldHeadMesh.parent;
            GameUtils.ResetTransform(newHeadMesh.transform, false);
            MeshRenderer renderer = newHeadMesh.GetComponent<MeshRenderer>();
            renderer.material.color = charData.mSkinColor;
            Object.DestroyObject(oldHeadMesh.gameObject);

            charData.mHeadCostumeId = id;
            return newHeadMesh;
        }
        else if (prefabType == CharacterCatalog.PrefabType.Body)
        {
            Transform curMeshTransform = GameUtils.GetTransformWithName(cachedObject.transform, "body", GameUtils.StringMatch.Leading);
            if (curMeshTransform == null)
            {
                return null;
            }

            GameObject newSkin = GameObject.Instantiate(curMeshPrefab);
            SkinnedMeshRenderer newSkinMesh = newSkin.GetComponent<SkinnedMeshRenderer>();
            SkinnedMeshRenderer cachedSkinMesh = curMeshTransform.GetComponentInChildren<SkinnedMeshRenderer>();

            if (cachedSkinMesh == null || newSkinMesh == null)
            {
                return null;
            }

            cachedSkinMesh.sharedMesh = newSkinMesh.sharedMesh;
            cachedSkinMesh.materials = newSkinMesh.materials;
            Material[] materials = cachedSkinMesh.materials;
            // Materials whose names contain "skin" in any case take the skin color; all others
            // take the costume color.
            for (int iMat = 0;iMat < materials.Length;iMat++)
            {
				Material mat = materials[iMat];
                if (mat.name.ToLower().IndexOf("skin") != -1)
                {
                    mat.color = charData.mSkinColor;
                }
                else
                {
                    // color for entire mesh
                    mat.color = charData.mCostumeColor;
                }

				//copy materials back into the renderer
				cachedSkinMesh.materials = materials;
            }

            Object.DestroyObject(newSkin);
            charData.mBodyCostumeId = id;

            return newSkin;
        }    
        return null;
    }//UpdateMeshChange

    /// <summary>
    /// Mesh messages are dropped when no model is front and center. Lighting is reapplied after
    /// frame end because the new part's materials have no _LightLevel set yet; the config is then
    /// saved.
    /// </summary>
    public void Handle(CharacterMenuMessages.MeshChangeMessage msg)
    {
        if (mFrontAndCenterObject == null)
        {
            return;
        }

        UpdateMeshChange(mFrontAndCenterObject, msg.mPrefabType, msg.mId);

        // The coroutine is started by name, so the method must keep the name UpdateLightLevel.
        StartCoroutine("UpdateLightLevel");

        UpdateCharacterConfig(mFrontAndCenterObject);
    }//Handle

    private IEnumerator UpdateLightLevel()
    {
        yield return new WaitForEndOfFrame();

        // mFrontAndCenterObject is read after the wait, so if the front model changed during the
        // frame, the new one is relit.
        SetTurntableObjectPosition(mFrontAndCenterObject);
    }

    /// <summary>
    /// Only messages with mUpdateConfig set are saved; other messages change the look and the
    /// stored color but not the config.
    /// </summary>
    public void Handle(CharacterMenuMessages.ColorChangeMessage msg)
    {
        if (mFrontAndCenterObject == null)
        {
            return;
        }

        SetColor(mFrontAndCenterObject, msg);
        if (msg.mUpdateConfig)
        {
            UpdateCharacterConfig(mFrontAndCenterObject);
        }
    }//Handle

    /// <summary>
    /// Lets other menus ask for the current selection; the reply is the same message that Update
    /// publishes on a change.
    /// </summary>
    public void Handle(CharacterMenuMessages.RequestSelectedCharacterUpdateMessage msg)
    {
        CustomCharacterDataEx charData = (mFrontAndCenterObject != null) ? mFrontAndCenterObject.mCustomChar : null;
        Game.Messenger.Publish(new CharacterMenuMessages.SelectedCharacterUpdateMessage(charData));
    }//Handle

    /// <summary>
    /// Reapplies all four stored colors through the message overload; head and skin both take the
    /// skin color.
    /// </summary>
    private void SetColor(TurntableObject ttObj)
    {
        CharacterMenuMessages.ColorChangeMessage hairColorMsg = new CharacterMenuMessages.ColorChangeMessage(CharacterMenuMessages.ColorChangeMessage.Target.Hair, ttObj.mCustomChar.mHairColor, false);
        CharacterMenuMessages.ColorChangeMessage headColorMsg = new CharacterMenuMessages.ColorChangeMessage(CharacterMenuMessages.ColorChangeMessage.Target.Head, ttObj.mCustomChar.mSkinColor, false);
        CharacterMenuMessages.ColorChangeMessage skinColorMsg = new CharacterMenuMessages.ColorChangeMessage(CharacterMenuMessages.ColorChangeMessage.Target.Skin, ttObj.mCustomChar.mSkinColor, false);
        CharacterMenuMessages.ColorChangeMessage costumeColorMsg = new CharacterMenuMessages.ColorChangeMessage(CharacterMenuMessages.ColorChangeMessage.Target.Costume, ttObj.mCustomChar.mCostumeColor, false);

        SetColor(ttObj, hairColorMsg);
        SetColor(ttObj, headColorMsg);
        SetColor(ttObj, skinColorMsg);
        SetColor(ttObj, costumeColorMsg);
    }

    /// <summary>
    /// Stores the color in the matching field, then tints the part whose name starts with hair,
    /// head or body. A single-material renderer takes the message color. With several materials,
    /// those named with "skin" take the skin color, and the others take the costume or hair color
    /// only when that is the target. A Skin message therefore leaves costume materials unchanged.
    /// </summary>
    private void SetColor(TurntableObject ttObj, CharacterMenuMessages.ColorChangeMessage msg)
    {
        if (ttObj != null)
        {
            var partName = string.Empty;
            switch (msg.mTarget)
            {
                case CharacterMenuMessages.ColorChangeMessage.Target.Hair:
                    partName = "hair";
                    ttObj.mCustomChar.mHairColor = msg.mColor;
                    break;
                case CharacterMenuMessages.ColorChangeMessage.Target.Head:
                    partName = "head";
                    ttObj.mCustomChar.mSkinColor = msg.mColor;
                    break;
                case CharacterMenuMessages.ColorChangeMessage.Target.Skin:
                    partName = "body";
                    ttObj.mCustomChar.mSkinColor = msg.mColor;
                    break;
                case CharacterMenuMessages.ColorChangeMessage.Target.Costume:
                    partName = "body";
                    ttObj.mCustomChar.mCostumeColor = msg.mColor;
                    break;
                default:
                    break;
            }

            Transform partTransform = GameUtils.GetTransformWithName(ttObj.mObject.transform, partName, GameUtils.StringMatch.Leading);
            if (partTransform != null)
            {
                Renderer renderer = partTransform.GetComponent<Renderer>();
                if (renderer != null)
                {
                    if (renderer.materials.Count() > 1)
                    {
                        foreach (Material mat in renderer.materials)
                        {
                            if (mat.name.ToLower().IndexOf("skin") != -1)
                            {
                                mat.color = ttObj.mCustomChar.mSkinColor;
                            }
                            else if (msg.mTarget == CharacterMenuMessages.ColorChangeMessage.Target.Costume)
                            {
                                mat.color = ttObj.mCustomChar.mCostumeColor;
                            }
                            else if (msg.mTarget == CharacterMenuMessages.ColorChangeMessage.Target.Hair)
                            {
                                mat.color = ttObj.mCustomChar.mHairColor;
                            }
                        }
                    }
                    else
                    {
                        Dbg.Log("SetColor: char:" + ttObj.mCustomChar.mCharacterId + " target:" + msg.mTarget + msg.mColor);
                        renderer.material.color = msg.mColor;
                    }
                }
            }
        }
    }

    public CustomCharacterDataEx GetFrontAndCenterCharacter()
    {
        if (mFrontAndCenterObject != null)
        {
            return mFrontAndCenterObject.mCustomChar;
        }

        return null;
    }

}
