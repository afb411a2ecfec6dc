// Blank placeholder art registered for every resource path the game loads: the hero rig and the
// costumes of the hero model manifest, face sheets, ground, pumpkin, weapon models; sound clips; and
// the hero's animator state graph (the controller asset).
using System.Collections.Generic;
using UnityEngine;

public static class Art
{
    public const string kManifest = "models/heroes/heromanifest";
    const string kHeroRoot = "models/heroes/hero";
    const string kFaceSheet = "textures/character/facesheet";
    const int kFaceWidth = 64;
    const int kFaceFrames = 8;

    static Dictionary<string, AudioClip> sSounds = new Dictionary<string, AudioClip>();
    static HashSet<string> sRegistered = new HashSet<string>();

    public static void Reset()
    {
        sSounds.Clear();
        sRegistered.Clear();
    }

    static void Register(string path, Object asset)
    {
        asset.name = path.Substring(path.LastIndexOf('/') + 1);
        PlayerRuntime.RegisterResource(path, asset);
        sRegistered.Add(path);
    }

    /// <summary>Rigs, costumes and face sheets for the manifest; ground, pumpkin and the fallback face sheet.</summary>
    public static void RegisterAll()
    {
        CharacterDef.HeroModelManifest manifest = new CharacterDef.HeroModelManifest(kManifest);
        foreach (string rig in manifest.Keys)
        {
            Register(kHeroRoot + rig + "[rig]_rigify", Rig());
            foreach (string ch in manifest[rig].Keys)
            {
                Register(kFaceSheet + "_" + ch, Texture(kFaceWidth * kFaceFrames, kFaceWidth));
                foreach (string costume in manifest[rig][ch].Keys)
                {
                    Register(kHeroRoot + rig + "[" + ch + "." + costume + "]_rigify", Costume(ch, costume));
                }
            }
        }
        Register(kFaceSheet, Texture(kFaceWidth * kFaceFrames, kFaceWidth));

        // The ground's box collider is the unit box scaled to a thin 24 x 24 slab at y = 0.
        GameObject ground = Model("ground_tess", new Color(0.4f, 0.5f, 0.3f));
        ground.transform.localScale = new Vector3(24f, 0.02f, 24f);
        Register("models/env/ground_tess", ground);
        Register("models/env/halloween/pumpkin", Model("pumpkin", new Color(1f, 0.5f, 0f)));
    }

    /// <summary>A plain model for a weapon's resource path, unless one is registered already.</summary>
    public static void RegisterModel(string path)
    {
        if (string.IsNullOrEmpty(path) || sRegistered.Contains(path))
        {
            return;
        }
        Register(path, Model(path.Substring(path.LastIndexOf('/') + 1), Color.grey));
    }

    public static Texture2D Texture(int width, int height, string name = null)
    {
        Texture2D tex = new Texture2D(width, height);
        tex.name = name ?? "placeholder";
        return tex;
    }

    /// <summary>A silent clip with a name and a length, one object per name.</summary>
    public static AudioClip Sound(string name, float length = 0.5f)
    {
        AudioClip clip;
        if (!sSounds.TryGetValue(name, out clip))
        {
            clip = AudioClip.Create(name, length);
            sSounds[name] = clip;
        }
        return clip;
    }

    public static AudioClip[] Sounds(params string[] names)
    {
        AudioClip[] clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            clips[i] = Sound(names[i]);
        }
        return clips;
    }

    /// <summary>A prefab with a mesh and a material of that colour.</summary>
    public static GameObject Model(string name, Color color, GameObject parent = null)
    {
        GameObject go = parent == null ? Build.Prefab(name) : Build.Go(name, parent);
        Mesh(go, name, Build.Mat(name, color));
        return go;
    }

    static void Mesh(GameObject go, string name, params Material[] mats)
    {
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh(name);
        go.AddComponent<MeshRenderer>().sharedMaterials = mats;
    }

    // Bones: root/hips/spine/chest/neck, arms ending in attach.L / attach.R, legs. No name starts with
    // "head", "hair" or "body", so the costume parts are the first things such a search finds.
    static GameObject Bones(GameObject parent, List<Transform> bones)
    {
        GameObject root = Build.Go("root", parent);
        GameObject hips = Build.Go("hips", root, 0f, 1f, 0f);
        GameObject chest = Build.Go("chest", Build.Go("spine", hips, 0f, 0.2f, 0f), 0f, 0.25f, 0f);
        GameObject neck = Build.Go("neck", chest, 0f, 0.25f, 0f);
        bones.AddRange(new[] { root.transform, hips.transform, chest.transform.parent, chest.transform, neck.transform });
        foreach (string side in new[] { "L", "R" })
        {
            float s = side == "L" ? 1f : -1f;
            GameObject arm = Build.Go("shoulder." + side, chest, 0.15f * s, 0.2f, 0f);
            bones.Add(arm.transform);
            foreach (string bone in new[] { "upper_arm.", "forearm.", "hand.", "attach." })
            {
                arm = Build.Go(bone + side, arm, 0.2f * s, 0f, 0f);
                bones.Add(arm.transform);
            }
            GameObject leg = Build.Go("thigh." + side, hips, 0.1f * s, 0f, 0f);
            bones.Add(leg.transform);
            foreach (string bone in new[] { "shin.", "foot." })
            {
                leg = Build.Go(bone + side, leg, 0f, -0.45f, 0f);
                bones.Add(leg.transform);
            }
        }
        return neck;
    }

    /// <summary>The hero rig: bones, a skinned renderer sharing them, an Animator and the death event's receiver.</summary>
    static GameObject Rig()
    {
        GameObject rig = Build.Prefab("rig");
        rig.AddComponent<Animator>();
        rig.AddComponent<EventReceiver>();
        List<Transform> bones = new List<Transform>();
        Bones(rig, bones);
        SkinnedMeshRenderer skin = Build.Go("rig_mesh", rig).AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = new Mesh("rig_mesh");
        skin.sharedMaterials = new[] { Build.Mat("rig", Color.white) };
        skin.bones = bones.ToArray();
        skin.rootBone = bones[1];
        return rig;
    }

    /// <summary>A costume: the skinned "body" (skin and costume materials) and, on the neck bone, the
    /// "head" (skin and face materials; the face texture's width is one frame of the face sheet) and "hair".
    /// A priced costume's parts carry its price marker too ("body_@6"), as the entitlements read it there.</summary>
    static GameObject Costume(string ch, string costume)
    {
        GameObject go = Build.Prefab("costume");
        string id = ch + "_" + costume;
        int price = costume.IndexOf(Constants.kMetaIdEntitlement);
        string tag = price >= 0 ? costume.Substring(price) : "";
        SkinnedMeshRenderer body = Build.Go("body" + tag, go).AddComponent<SkinnedMeshRenderer>();
        body.sharedMesh = new Mesh(id + "_body");
        body.sharedMaterials = new[] { Build.Mat(id + "_skin", Color.white), Build.Mat(id + "_costume", Color.white) };
        GameObject neck = Bones(go, new List<Transform>());
        Material face = Build.Mat(ch + "_face", Color.white);
        face.mainTexture = Texture(kFaceWidth, kFaceWidth, "face_" + ch);
        Mesh(Build.Go("head" + tag, neck, 0f, 0.15f, 0f), id + "_head", Build.Mat(id + "_head_skin", Color.white), face);
        Mesh(Build.Go("hair" + tag, neck, 0f, 0.3f, 0f), id + "_hair", Build.Mat(id + "_hair", Color.white));
        return go;
    }

    /// <summary>The hero's animator controller: idle, attacks, bow, weapon change, shuffle, defend, fall, death.</summary>
    public static RuntimeAnimatorController HeroController()
    {
        RuntimeAnimatorController c = new RuntimeAnimatorController("hero");
        AnimatorState idle = c.AddState("rig|Idle", 2f, true, new IdleStateBehaviour());
        AnimatorState jab = c.AddState("rig|Jab", 0.4f, false, new AttackJabBehaviour()).AddEvent(0.15f, "Stab");
        AnimatorState swipe = c.AddState("rig|Swipe", 0.5f, false, new AttackSwipeBehaviour());
        AnimatorState swirl = c.AddState("rig|Swirl", 1f, false, new AttackSwirlBehaviour());
        AnimatorState draw = c.AddState("rig|BowDraw", 0.5f, true, new BowStateBehaviour { Start = true });
        AnimatorState release = c.AddState("rig|BowRelease", 0.3f, false, new BowStateBehaviour { Start = false });
        AnimatorState changeIn = c.AddState("rig|WeaponChangeIn", 0.25f, false,
            new WeaponChangeBehaviour { WeaponState = WeaponChangeBehaviour.State.In });
        AnimatorState changeOut = c.AddState("rig|WeaponChangeOut", 0.25f, false,
            new WeaponChangeBehaviour { WeaponState = WeaponChangeBehaviour.State.Out });
        changeIn.AddEvent(0.2f, "Weapon_Change").next = changeOut;
        AnimatorState shuffle = c.AddState("rig|Shuffle", 0.5f, true, new ShuffleStateBehaviour()).AddEvent(0.25f, "Shuffle");
        AnimatorState defend = c.AddState("rig|Defend", 1f, true);
        AnimatorState fall = c.AddState("rig|Fall", 0.8f, false);
        AnimatorState die = c.AddState("rig|Die", 1.2f, false).AddEvent(1.2f, "End_Die");
        AnimatorState dead = c.AddState("rig|Dead", 1f, true);
        die.next = dead;
        c.defaultState = idle;

        // Death and knock-downs break into anything; attacks, weapon changes and the bow start from
        // the free states only, so a trigger set meanwhile waits until the current move ends.
        AnimatorState[] alive = { idle, jab, swipe, swirl, draw, release, changeIn, changeOut, shuffle, defend, fall };
        foreach (AnimatorState s in alive)
        {
            c.AddTransition(s, die, "die", true);
        }
        c.AddTransition(dead, idle, "die", false);
        foreach (AnimatorState s in alive)
        {
            if (s != fall)
            {
                c.AddTransition(s, fall, "fall");
            }
        }
        foreach (AnimatorState s in new[] { idle, shuffle, defend })
        {
            c.AddTransition(s, swirl, "attackspecial");
            c.AddTransition(s, jab, "attack");
            c.AddTransition(s, swipe, "attackswipe");
            c.AddTransition(s, changeIn, "change_weapon");
            c.AddTransition(s, draw, "bow_draw");
        }
        c.AddTransition(release, draw, "bow_draw");
        c.AddTransition(draw, release, "bow_release");
        c.AddTransition(idle, defend, "defend", true);
        c.AddTransition(shuffle, defend, "defend", true);
        c.AddTransition(defend, idle, "defend", false);
        c.AddTransition(idle, shuffle, "shuffle", true);
        c.AddTransition(shuffle, idle, "shuffle", false);
        return c;
    }
}
