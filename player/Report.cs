// `show` and `tree`: what the game shows, read from the game's own objects (PointsManager, Persistence,
// the hero's stats and weapons, Tutorial, the enemies, the active UI panels and labels).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public partial class GamePlayer
{
    /// <summary>
    /// Up to two decimals, trailing zeros dropped, invariant culture: 2 prints "2", 3.14159 prints
    /// "3.14".
    /// </summary>
    static string F(float v)
    {
        return v.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Only x and z are shown: ground-plane coordinates, the same ones down, drag and up take.
    /// </summary>
    static string V(Vector3 v)
    {
        return "(" + F(v.x) + ", " + F(v.z) + ")";
    }

    void Show()
    {
        Print("scene " + PlayerRuntime.CurrentScene + ", time " + F(Time.time) + ", time scale " + F(Time.timeScale));
        Print("points " + PointsManager.Instance.GetPoints() + ", high score " + Persistence.Instance.GetHighScore()
            + ", coins " + Persistence.Instance.GetCoins());
        // Hero, tutorial and enemies are read only in the "InGame" scene.
        Hero hero = PlayerRuntime.CurrentScene == "InGame" ? Game.Instance.Hero : null;
        if (hero != null)
        {
            Weapon weapon = hero.GetActiveWeapon();
            Weapon bow = hero.GetWeapon(Hero.SelectedWeaponType.Ranged);
            Print("hero health " + Stat(hero, "mHealth") + ", defense " + Stat(hero, "mDefense") + ", charge " + Stat(hero, "mCharge")
                + ", weapon " + (weapon != null ? weapon.Type.ToString() : "none") + ", arrows " + (bow != null ? bow.GetAmmoCount().ToString() : "-")
                + (hero.IsDeadOrDying() ? ", " + hero.StateMachine.CurState.GetType().Name : "") + ", animation " + Animation(hero));
            Print("tutorial " + Tutorial.Instance.GetStage());
            List<GameObject> enemies = Game.Instance.GetActiveEnemies();
            // A null enemy list counts as empty, and entries without an Enemy component are
            // skipped.
            foreach (GameObject go in enemies ?? new List<GameObject>())
            {
                Enemy e = go.GetComponent<Enemy>();
                if (e != null)
                {
                    // The instance id tells apart enemies with the same character id.
                    Print("enemy " + e.GetCharacterId() + " #" + go.GetInstanceID() + " at " + V(go.transform.position) + " " + e.EnemyState);
                }
            }
        }
        // Panels and labels come from one depth-first pass over the active objects, so they print
        // in hierarchy order.
        List<string> panels = new List<string>();
        List<Transform> all = new List<Transform>();
        foreach (Transform root in Roots())
        {
            Collect(root, all);
        }
        foreach (Transform t in all)
        {
            if (IsPanel(t.gameObject))
            {
                panels.Add(PathOf(t));
            }
        }
        Print("panels: " + string.Join(", ", panels));
        foreach (Transform t in all)
        {
            UILabel label = t.GetComponent<UILabel>();
            // Only enabled labels are printed, with their text in quotes.
            if (label != null && label.enabled)
            {
                Print("label " + PathOf(t) + " \"" + label.text + "\"");
            }
        }
    }

    static string Animation(Hero hero)
    {
        // Looks up layer 0's current state in the controller by its short name hash; "-" when
        // there is no animator, no controller or no such state.
        Animator animator = hero.GetComponentInChildren<Animator>();
        AnimatorState state = animator == null || animator.runtimeAnimatorController == null ? null
            : animator.runtimeAnimatorController.GetState(animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
        return state == null ? "-" : state.name;
    }

    static string Stat(Hero hero, string field)
    {
        HeroStat stat = Build.Field<HeroStat>(hero, field);
        // Reads the hero's field by name; "-" when it yields no stat.
        return stat == null ? "-" : F(stat.Get());
    }

    /// <summary>A UI panel: an object carrying one of the game's menu, panel or tutorial components.</summary>
    static bool IsPanel(GameObject go)
    {
        // Any direct child of a tutorial object counts as a panel.
        if (go.transform.parent != null && go.transform.parent.GetComponent<TutorialBehaviour>() != null)
        {
            return true;
        }
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            // Null components are skipped.
            if (mb == null)
            {
                continue;
            }
            string n = mb.GetType().Name;
            // Besides the listed base types, any component type whose name ends in "Panel" or
            // "Menu" counts.
            if (mb is MenuBase || mb is TutorialSubPanel || mb is TutorialBehaviour || n.EndsWith("Panel") || n.EndsWith("Menu"))
            {
                return true;
            }
        }
        return false;
    }

    void Tree(string path)
    {
        List<Transform> roots = new List<Transform>();
        if (path == null)
        {
            roots = Roots();
        }
        else
        {
            GameObject go = Find(path);
            if (go == null)
            {
                // Find has already printed why nothing is shown.
                return;
            }
            roots.Add(go.transform);
        }
        foreach (Transform root in roots)
        {
            TreeLine(root, 0);
        }
    }

    void TreeLine(Transform t, int depth)
    {
        // Inactive objects and their subtrees are left out, as in Collect.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        // Two spaces of indent per level below the starting object.
        sb.Append(' ', depth * 2).Append(t.name);
        List<string> names = new List<string>();
        foreach (Component c in t.GetComponents<Component>())
        {
            // Transform is left out of the component list because every object has one.
            if (c != null && !(c is Transform))
            {
                names.Add(c.GetType().Name);
            }
        }
        if (names.Count > 0)
        {
            sb.Append(" [").Append(string.Join(", ", names)).Append(']');
        }
        Print(sb.ToString());
        for (int i = 0; i < t.childCount; i++)
        {
            TreeLine(t.GetChild(i), depth + 1);
        }
    }
}
