/*
 * Animates loot pickups into the HUD. A LootCollectMessage spawns an icon under the LootIcons
 * root, places it over the collected object's screen position, and destroys that object. A
 * two-step DOTween sequence then raises the icon and flies it to the coin or arrow counter. The
 * pickup sound plays when the rise finishes. On arrival the coin label is refreshed and the icon
 * is destroyed. The nested LootData subclasses supply the icon type and the target for each kind
 * of loot.
 */
using System;
using UnityEngine;
using DG.Tweening;

//---------------------------------------------------------------------
public class LootAnimator : MonoBehaviour,
    IHandle<LootCollectMessage>
{
    //---------------------------------------------------------------------
    public GameObject PrefabLootIcon;
    /// <summary>
    /// Played when a coin icon finishes rising; any icon type other than Arrow also uses it.
    /// </summary>
    public AudioClip CoinSound;
    public AudioClip ArrowSound;
    //---------------------------------------------------------------------
    void Start()
    {
        // Paired with Unsubscribe in OnDestroy.
        Game.Messenger.Subscribe(this);

        mLootIconRoot   = transform.FindChild("LootIcons");
        mCoinLabel      = transform.FindChild("Coins/Label");
        // The AudioSource is added at runtime rather than expected on the prefab.
        mAudio          = gameObject.AddComponent<AudioSource>();            
    }

    //---------------------------------------------------------------------
    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);

        // Destroys every direct child of this object, including any icons still in flight.
        foreach (Transform child in transform)
        {
            DestroyObject(child.gameObject);
        }
    }

    //---------------------------------------------------------------------
    abstract class LootData
    {
        /// <summary>
        /// Passed in by each subclass's constructor.
        /// </summary>
        private LootManager.LootType    mType;

        //---------------------------------------------------------------------
        public LootData(LootManager.LootType type)
        {
            mType = type;
        }

        //---------------------------------------------------------------------
        public abstract LootIcon.IconType GetIconType();

        //---------------------------------------------------------------------
        public abstract Vector3 GetDestination();
    }
    
    //---------------------------------------------------------------------
    class CoinLoot : LootData
    {
        //---------------------------------------------------------------------
        public CoinLoot() : base(LootManager.LootType.Coins)
        {}

        //---------------------------------------------------------------------
        public override LootIcon.IconType GetIconType()
        {
            return LootIcon.IconType.Coin;
        }

        //---------------------------------------------------------------------
        public override Vector3 GetDestination()
        {
            // Falls back to the world origin when there is no counter.
            Vector3     dest    = Vector3.zero;
            Transform   target  = Game.Instance.UI.GetInGameMenu().GetCoinCounter();
            if (target != null)
            {
                dest = target.position;
            }
            return dest;
        }
    }
    
    //---------------------------------------------------------------------
    class ArrowLoot : LootData
    {
        //---------------------------------------------------------------------
        public ArrowLoot() : base(LootManager.LootType.Arrows)
        {}

        //---------------------------------------------------------------------
        public override LootIcon.IconType GetIconType()
        {
            return LootIcon.IconType.Arrow;
        }

        //---------------------------------------------------------------------
        public override Vector3 GetDestination()
        {
            Vector3     dest    = Vector3.zero;
            Transform   target  = Game.Instance.UI.GetInGameMenu().GetProjectileCounter();
            if (target != null)
            {
                dest = target.position;
            }
            return dest;
        }
    }
    
    //---------------------------------------------------------------------
    public void Handle(LootCollectMessage msg)
    {
        // The icon is created as an NGUI child of the loot root.
        GameObject   lootIcon   = NGUITools.AddChild(mLootIconRoot.gameObject, PrefabLootIcon);
        if (lootIcon != null)
        {
            LootData data = null;
            switch (msg.mLootType)
            {
                case LootManager.LootType.Coins:
                {
                    data = new CoinLoot();
                }
                break;

                case LootManager.LootType.Arrows:
                {
                    data = new ArrowLoot();
                }
                break;
            }

            LootIcon loot = lootIcon.GetComponent<LootIcon>();
            // The message's count is shown on the icon's label.
            loot.Set(data.GetIconType(), msg.mCount);

		    // Puts the UI icon over the collected object's on-screen position, then flattens z
		    // onto the UI plane.
		    NGUIMath.OverlayPosition(lootIcon.transform, msg.mObj.transform );

            Vector3 pos = lootIcon.transform.position;
            pos.z = 0.0f;
            lootIcon.transform.position = pos;

            // The destination is read once, so the flight doesn't follow the counter if it moves.
            Vector3 dest = data.GetDestination();

            // The rise lasts 0.66 s and the move to the counter 1 s. The sequence plays them one
            // after the other, and each has its own completion callback.
            Sequence s = DOTween.Sequence();

            // Animation is 2 phases:
            // 1. moving upward
            // 2. moving to side

            Tween flyup = lootIcon.transform.DOMoveY(pos.y+GetFlyoutDeltaElevation(), 0.66f).OnComplete(delegate () { OnFlyoutComplete(loot); });
            Tween flyover = lootIcon.transform.DOMove(dest, 1f).OnComplete(delegate() { OnComplete(lootIcon); });
            s.Append(flyup);
            s.Append(flyover);

            // The collected object is destroyed immediately, and the icon's flight doesn't depend
            // on it.
            Destroy(msg.mObj);
        }
    }

    //---------------------------------------------------------------------
    float GetFlyoutDeltaElevation()
    {
        // The rise is 0.0004 of the UI camera's world-space height, measured between its first two
        // corners. For example, a height of 1000 units gives a rise of 0.4.
        Camera      cam     = UICamera.currentCamera;
        Vector3[]   corners = NGUITools.GetWorldCorners(cam);
        float       dy      = Mathf.Abs(corners[0].y - corners[1].y);
        return 0.0004f * dy;
    }

    //---------------------------------------------------------------------
    void OnFlyoutComplete(LootIcon loot)
    {
        AudioClip       audio = null;
        // Arrow icons get ArrowSound, and any other type gets CoinSound.
        switch( loot.GetIconType() )
        {
            default:
            {
                audio = CoinSound;
            }
            break;

            case LootIcon.IconType.Arrow:
            {
                audio = ArrowSound;
            }
            break;
        }

        // Nothing plays if the clip or the source is missing.
        if (mAudio != null && audio != null)
        {
            AudioUtils.PlaySound(mAudio, audio);
        }
    }

    //---------------------------------------------------------------------
    void OnComplete(GameObject lootIcon)
    {
        // The coin label is refreshed on arrival, whatever the icon type.
        Game.Instance.UI.GetInGameMenu().UpdateCoinCounter();
        NGUITools.Destroy(lootIcon.gameObject);
    }

    //---------------------------------------------------------------------
    Transform   mLootIconRoot;
    Transform   mCoinLabel;
    AudioSource mAudio;
}
