/*
 * Component that subscribes to the messenger in Start and unsubscribes in OnDestroy, and answers
 * messages with sounds and spawned effect objects. Swipe and swirl messages spawn one quad at a
 * time. Update fades that quad by lowering its tint alpha each frame, and once alpha reaches zero
 * it destroys the quad together with its materials. Knock-down, shuffle, defend and swirl sounds
 * play on one added AudioSource. UI sound triggers are looked up in a map filled in Start and play
 * on a second source. Jab messages spawn an effect at the given position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroFx : MonoBehaviour
  , IHandle<HeroDefendMessage>
  , IHandle<HeroFxMessage>
  , IHandle<HeroShuffleMessage>
  , IHandle<HeroKnockDownMessage>
  , IHandle<GameUISoundMessage>
  , IHandle<JabEffectMessage>
{
  public GameObject SwipeQuad;
  public GameObject SwirlQuad;
  public GameObject JabQuad;
  public AudioClip ChangeWeaponSound;
  public AudioClip ShuffleFeet;
  public AudioClip KnockDownSound;
  public AudioClip HeroDefendSound;
  public AudioClip HeroGruntSound;
  public AudioClip HeroDieSound;
  public AudioClip Sound_WeaponSelect;
  public AudioClip Sound_DefenseOn;
  public AudioClip Sound_DefenseCanceled;
  public AudioClip Sound_SpecialActivated;
  public AudioClip Sound_SpecialUsed;

  public void Handle(HeroFxMessage msg)
  {
    switch(msg.mFxType)
    {
    case HeroFxMessage.Fx.Swipe:
      // While a quad is still fading, a new swipe or swirl does nothing until Update destroys the
      // old one.
      if (!mQuad)
      {
        if (SwipeQuad)
        {
          mQuad = Instantiate(SwipeQuad);
          
          // Initialize alpha.
          mAlpha = kMaxAlpha;
          
          // Only the hero's heading is copied; see OrientQuad.
          OrientQuad();
        }
      }
      break;
      
    case HeroFxMessage.Fx.Swirl:
      if (!mQuad)
      {
        if (SwirlQuad)
        {
          mQuad = Instantiate(SwirlQuad);
          
          // Move at a good height.
          mQuad.transform.position = new Vector3(0, 1, 0);
          
          // Initialize alpha.
          mAlpha = kMaxAlpha;
          // Plays a sound only when the active weapon is melee.
          PlaySwirlSpecialSound();
        }
      }
      
      break;
    }
  }

  public void Handle(HeroShuffleMessage msg)
  {
    if (mAudio && ShuffleFeet)
    {
      mAudio.PlaySound(ShuffleFeet, 1.0f, true, true);
    }
  }
                        
  /// <summary>
  /// Reads the Hero on the same GameObject and plays the special clip only when the active weapon's
  /// type is Melee, treating that weapon as a Sword.
  /// </summary>
  void PlaySwirlSpecialSound()
  {
    Hero hero = gameObject.GetComponent<Hero>();
    Weapon wpn = hero.GetActiveWeapon();
    if (wpn.Type == Weapon.WeaponType.Melee)
    {
      Sword sword = wpn as Sword;
      mAudio.PlaySound(sword.SoundSpecial, 1.0f, true, true);
    }
  }

  /// <summary>
  /// Keeps just the Y Euler angle of this object's local rotation, so the quad turns with the
  /// hero's yaw while pitch and roll are dropped.
  /// </summary>
  void OrientQuad()
  {
    Quaternion rot = transform.localRotation;
    Vector3 rotv = rot.eulerAngles;
    mQuad.transform.localRotation = Quaternion.AngleAxis(rotv.y, Vector3.up);
  }
  
  /// <summary>
  /// With the 0.5 start alpha and a decay of 2 per second, a quad fades out in about 0.25 s of
  /// dtSec time. The destroy check runs before the decay, so the quad is drawn one last frame at
  /// alpha 0 before it is removed.
  /// </summary>
  void Update()
  {
    if (mQuad)
    {
      // Update transparency
      MeshRenderer[] mrs = mQuad.GetComponentsInChildren<MeshRenderer>();
      foreach (MeshRenderer mr in mrs)
      {
        mr.material.SetColor("_TintColor", new Vector4(1, 1, 1, mAlpha));
      }
      
      // Destroy swipe quad, with the material copies its renderers made.
      if (mAlpha <= 0)
      {
        foreach (MeshRenderer mr in mrs)
        {
          Destroy(mr.material);
        }
        Destroy (mQuad);
        mQuad = null;
      }
      
      // Decay Alpha.
      mAlpha = Mathf.Max(0.0f, mAlpha - kDecayRate * TimeManager.Instance.dtSec);
    }
  }
  
  private void Start()
  {
    Game.Messenger.Subscribe(this);
    
    // Get audio.
    mAudio = gameObject.AddComponent<AudioSource>();
    // A second source keeps UI trigger clips apart from the hero sounds played on mAudio.
    mUIAudio = gameObject.AddComponent<AudioSource>();
    
    // Dictionary.Add throws on a duplicate key, so these adds must run only once per component; a
    // clip left unassigned is stored as null and skipped by the handler.
    mTriggerClipMap.Add(GameUISoundMessage.Trigger.WeaponSelect, Sound_WeaponSelect);
    mTriggerClipMap.Add(GameUISoundMessage.Trigger.SpecialUsed, Sound_SpecialUsed);
    mTriggerClipMap.Add(GameUISoundMessage.Trigger.SpecialActivated, Sound_SpecialActivated);
    mTriggerClipMap.Add(GameUISoundMessage.Trigger.DefenseOn, Sound_DefenseOn);
    mTriggerClipMap.Add(GameUISoundMessage.Trigger.DefenseCanceled, Sound_DefenseCanceled);
  }

  void OnDestroy()
  {
    Game.Messenger.Unsubscribe(this);
    if (mQuad != null)
    {
      Destroy(mQuad);
    }
  }

  /// <summary>
  /// A knock-down always plays the thud at half volume, then either a grunt or, when mDeath is set,
  /// the death cry at 0.7.
  /// </summary>
  public void Handle(HeroKnockDownMessage msg)
  {
    if (mAudio != null)
    {
      if (KnockDownSound != null)
      {
        mAudio.PlaySound(KnockDownSound, 0.5f, true, true);
      }
      
      if (!msg.mDeath)
      {
        if (HeroGruntSound != null)
        {
          mAudio.PlaySound(HeroGruntSound, 0.7f, true, true);
        }
      }
      else
      {
        if (HeroDieSound != null)
        {
          mAudio.PlaySound(HeroDieSound, 0.7f, true, true);
        }
      }
    }
  }

  public void Handle(GameUISoundMessage msg)
  {
    AudioClip clip = null;
    // A trigger with no entry in the map plays nothing.
    if (mTriggerClipMap.ContainsKey(msg.mTrigger))
    {
      clip = mTriggerClipMap[msg.mTrigger];
    }
    
    if (mUIAudio != null && clip != null)
    {
      mUIAudio.PlaySound(clip, 1.0f, true, true);
    }
  }

  public void Handle(HeroDefendMessage msg)
  {
    // Only FromAttack makes a sound; On, Off and Toggle are ignored here.
    if (msg.mMode != HeroDefendMessage.Mode.FromAttack)
    {
      return;
    }
    
    if (mAudio != null && HeroDefendSound != null)
    {
      mAudio.PlaySound(HeroDefendSound, 1.0f, true, true);
    }
  }

  public void Handle(JabEffectMessage msg)
  {
    // Each message spawns a new object, and this component keeps no reference to it.
    GameObject jabEff = Instantiate(JabQuad);
    jabEff.transform.position = msg.mPosition;
  }

  /// <summary>
  /// Returns the hero sound source, not the UI one.
  /// </summary>
  public AudioSource GetAudioSource()
  {
    return mAudio;
  }

  /// <summary>
  /// The single swipe or swirl quad that is fading, or null when there is none.
  /// </summary>
  GameObject mQuad;
  AudioSource mAudio;
  AudioSource mUIAudio;
  float mAlpha = kMaxAlpha;
  Dictionary<GameUISoundMessage.Trigger, AudioClip> mTriggerClipMap 
    = new Dictionary<GameUISoundMessage.Trigger, AudioClip>();
    
  /// <summary>
  /// Public and static, so a change affects every HeroFx instance at once.
  /// </summary>
  public static float kMaxAlpha = 0.5f;
  public static float kDecayRate = 2.0f;
}
