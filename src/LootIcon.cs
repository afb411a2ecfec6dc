/*
 * Shows one loot pickup as a sprite plus a signed amount. Awake caches the child sprite and the
 * label on this object. Set then picks the sprite name from the icon type and writes the amount.
 * LootAnimator reads the type back to choose a sound.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class LootIcon : MonoBehaviour
{
    //--------------------------------------------------------------------------
    public enum IconType
    {
        Coin,
        Arrow,
    }

    //--------------------------------------------------------------
    public Texture2D PrefabCoinTex;
    public Texture2D PrefabArrowTex;

    //--------------------------------------------------------------
    public void Set(IconType icon, int value)
    {
        mIconType = icon;
        mValue  = value;

        switch (mIconType)
        {
            case IconType.Coin:
            {
                // The sprite is chosen by name from the sprite's atlas.
                mSprite.spriteName = "loot_coin";
            }
            break;

            case IconType.Arrow:
            {
                mSprite.spriteName = "loot_arrow";
            }
            break;
        }

        // Only positive amounts get a plus sign: 5 shows "+5", 0 shows "0" and -3 shows "-3".
        mLabel.text = mValue > 0 ? "+" : "";
        mLabel.text += mValue.ToString();
    }

    #region UNITY
    //--------------------------------------------------------------

    void Awake()
    {
        Transform   spriteRoot = transform.FindChild("Sprite");
        // Set relies on these cached references, so Awake must run before it.
        mSprite = spriteRoot.GetComponent<UISprite>();
        mLabel  = gameObject.GetComponent<UILabel>();
    }

    //--------------------------------------------------------------

    void Update()
    {}

    //--------------------------------------------------------------
    #endregion


    //--------------------------------------------------------------
    public IconType GetIconType()
    {
        return mIconType;
    }


    //--------------------------------------------------------------------------
    IconType    mIconType;
    UISprite    mSprite;
    UILabel     mLabel;
    /// <summary>
    /// Replaced on each call to Set.
    /// </summary>
    int         mValue  = 1;
}
