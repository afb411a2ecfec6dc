using UnityEngine;

/// <summary>
/// The ranged weapon. A press on the hero draws ("bow_draw"), the hero turns away from the pull,
/// and the release ("bow_release") shoots an arrow (ItemsBehaviour.ArrowPrefab) away from the pull
/// at the cost of one arrow; with no arrows left the bow is not drawn. Its special draws by itself
/// and, when the hero finishes it, fires a free volley all around.
/// </summary>
public class Bow : Weapon
{
    public int VolleyCount = 12;        // arrows of the special volley, spread evenly around the hero
    public float ArrowHeight = 1.0f;    // height the arrows leave the bow and fly at
    public float MinPull = 0.5f;        // shortest pull that aims; a shorter one shoots nothing

    const float kMuzzleOffset = 0.5f;   // arrows start this far in front of the hero

    int mAmmo = 0;
    bool mDrawing = false;
    bool mHasAim = false;
    Vector3 mAim = Vector3.forward;     // ground direction the hero last turned to
    GameObject mHeldArrow = null;

    public override WeaponType Type { get { return WeaponType.Range; } }

    public override void Reset()
    {
        base.Reset();
        ItemsBehaviour items = Game.Instance.Items;
        SetAmmoCount((items != null) ? items.ArrowCountInitial : 0);
        ShowArrow(false);
        Game.Messenger.Publish(new HeroProjectileMessage(mAmmo));
    }

    public override int GetAmmoCount()
    {
        return mAmmo;
    }

    public override void SetAmmoCount(int count)
    {
        mAmmo = Mathf.Max(0, count);
    }

    public override string OnInputDown(Vector3 pos, bool onHero)
    {
        if (onHero == false)
        {
            return string.Empty;
        }
        if (mAmmo <= 0)
        {
            Dbg.Log("Bow: no arrows left");
            return string.Empty;
        }

        mDrawing = true;
        return Hero.kAnimTriggerBowDraw;
    }

    /// <summary>
    /// While drawing the hero faces away from the finger, otherwise toward it; a touch too near
    /// the hero to tell a direction keeps the last one.
    /// </summary>
    public override void UpdatePositionVectors(Vector3 from, Vector3 to, out Vector3 fromLocal, out Vector3 toLocal)
    {
        Vector3 dir = mDrawing ? (from - to) : (to - from);
        dir.y = 0.0f;
        if (dir.magnitude >= MinPull)
        {
            mAim = dir.normalized;
            mHasAim = true;
        }

        fromLocal = from;
        toLocal = mHasAim ? (from + mAim) : to;
    }

    public override string OnInputUp(Vector3 pos, Quaternion heroRotation, bool special)
    {
        if (special == true && mCharged == true)
        {
            mCharged = false;
            mDrawing = false;
            FireVolley();
            return string.Empty;
        }

        if (mDrawing == false)
        {
            return string.Empty;
        }
        mDrawing = false;

        Vector3 heroPos = GetHeroPosition();
        Vector3 dir = heroPos - pos;
        dir.y = 0.0f;
        if (dir.magnitude >= MinPull && mAmmo > 0)
        {
            FireArrow(heroPos, dir.normalized, false);
            --mAmmo;
            Game.Messenger.Publish(new HeroProjectileMessage(mAmmo));
        }

        return Hero.kAnimTriggerBowRelease;
    }

    public override void ResetAttack()
    {
        mDrawing = false;
    }

    public override string ExecuteSpecialAttack()
    {
        SetChargeState(true);
        return Hero.kAnimTriggerBowDraw;
    }

    /// <summary>
    /// The arrow held on the string while drawing: the arrow's model under the bow.
    /// </summary>
    public void ShowArrow(bool visible)
    {
        if (mHeldArrow == null)
        {
            Weapon arrow = GetArrowPrefabWeapon();
            if (visible == false || arrow == null)
            {
                return;
            }
            mHeldArrow = GameUtils.CreateWeaponModel(gameObject, arrow);
            if (mHeldArrow == null)
            {
                return;
            }
        }

        mHeldArrow.SetActive(visible);
    }

    void FireVolley()
    {
        SoundFx soundFx = Game.Instance.SoundFx;
        if (soundFx != null)
        {
            AudioUtils.PlaySound(GetAudioSource(), soundFx.ArrowSpecial, 1.0f);
        }

        Vector3 heroPos = GetHeroPosition();
        int count = Mathf.Max(1, VolleyCount);
        for (int i = 0; i < count; ++i)
        {
            Quaternion turn = Quaternion.AngleAxis(i * 360.0f / count, Vector3.up);
            FireArrow(heroPos, turn * mAim, true);
        }
    }

    void FireArrow(Vector3 heroPos, Vector3 dir, bool charged)
    {
        GameObject prefab = (Game.Instance.Items != null) ? Game.Instance.Items.ArrowPrefab : null;
        if (prefab == null)
        {
            return;
        }

        GameObject obj = Object.Instantiate(prefab);
        Weapon prefabWeapon = prefab.GetComponent<Weapon>();
        if (prefabWeapon != null && string.IsNullOrEmpty(prefabWeapon.GetResourcePath()) == false)
        {
            GameUtils.CreateWeaponModel(obj, prefabWeapon);
        }

        Arrow arrow = obj.GetComponent<Arrow>();
        if (arrow == null)
        {
            Object.Destroy(obj);
            return;
        }

        Vector3 start = heroPos + Vector3.up * ArrowHeight + dir * kMuzzleOffset;
        arrow.Fire(start, dir, charged);
    }

    Weapon GetArrowPrefabWeapon()
    {
        ItemsBehaviour items = Game.Instance.Items;
        if (items == null || items.ArrowPrefab == null)
        {
            return null;
        }
        Weapon weapon = items.ArrowPrefab.GetComponent<Weapon>();
        if (weapon == null || string.IsNullOrEmpty(weapon.GetResourcePath()))
        {
            return null;
        }
        return weapon;
    }

    static Vector3 GetHeroPosition()
    {
        Hero hero = Game.Instance.Hero;
        return (hero != null) ? hero.transform.position : Vector3.zero;
    }

    /// <summary>
    /// The hero's sound source (HeroFx), or the bow's own.
    /// </summary>
    AudioSource GetAudioSource()
    {
        Hero hero = Game.Instance.Hero;
        HeroFx heroFx = (hero != null) ? hero.GetComponent<HeroFx>() : null;
        if (heroFx != null && heroFx.GetAudioSource() != null)
        {
            return heroFx.GetAudioSource();
        }
        return GetComponent<AudioSource>();
    }
}
