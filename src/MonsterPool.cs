/*
 * Keeps a capped set of pre-made, inactive enemy objects per type, reached through static methods
 * over a single instance. Initialize builds the instance and the type-to-prefab map once. Update
 * fills the pools one object per call, Instantiate hands out an inactive object by activating it,
 * Destroy deactivates it again, and Shutdown destroys everything. Objects are never created on
 * demand, so Instantiate returns null until Update has filled that type.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterPool
{
    public enum MonsterType
    {
        Unknown,
        E01,
        E02,
        E03,
        E04
    }

    /// <summary>
    /// Static and filled only on the first Initialize, so it outlives Shutdown.
    /// </summary>
    private static Dictionary<MonsterType, GameObject> sTypePrefabMap = new Dictionary<MonsterType, GameObject>();
    private static MonsterPool sInstance = null;

    private Dictionary<MonsterType, List<GameObject>> mMonsterMap = new Dictionary<MonsterType, List<GameObject>>();
    private Transform mParent;
    /// <summary>
    /// Per-type cap: Update stops growing a type once it holds 15 objects.
    /// </summary>
    private int mPoolSize = 15;

    private MonsterPool() { }

    public static void Initialize(Transform parent)
    {
        if (sInstance == null)
        {
            sInstance = new MonsterPool();

            sTypePrefabMap.Add(MonsterType.E01, Game.Instance.EnemyPrefabs.Enemy01);
            sTypePrefabMap.Add(MonsterType.E02, Game.Instance.EnemyPrefabs.Enemy02);
            sTypePrefabMap.Add(MonsterType.E03, Game.Instance.EnemyPrefabs.Enemy03);
            sTypePrefabMap.Add(MonsterType.E04, Game.Instance.EnemyPrefabs.Enemy04);
        }
        
        sInstance.mParent = parent;

        // Dictionary.Add throws on an existing key, so a second Initialize needs a Shutdown in
        // between, which clears this map.
        foreach (KeyValuePair<MonsterType, GameObject> pair in sTypePrefabMap)
        {
            List<GameObject> monsterList = new List<GameObject>();
            sInstance.mMonsterMap.Add(pair.Key, monsterList);
        }
    }

    public static void Update()
    {
        // The break limits growth to one object per call, so filling four types to 15 takes 60
        // calls; types fill in the map's enumeration order.
        foreach (KeyValuePair<MonsterType, GameObject> pair in sTypePrefabMap)
        {
            List<GameObject> monsterList = sInstance.mMonsterMap[pair.Key];
            if (monsterList.Count < sInstance.mPoolSize)
            {
                GameObject go = UnityEngine.GameObject.Instantiate(pair.Value);
                go.transform.parent = sInstance.mParent;
                // Created inactive so it stays idle until Instantiate hands it out.
                go.SetActive(false);
                monsterList.Add(go);
                break;
            }
        }
    }

    public static void Shutdown()
    {
        foreach (MonsterType type in sInstance.mMonsterMap.Keys)
        {
            List<GameObject> monsterList = sInstance.mMonsterMap[type];
            for (int i = 0; i < monsterList.Count; i++)
            {
                UnityEngine.GameObject.Destroy(monsterList[i]);
            }
        }

        // Only the lists are cleared; the instance and the prefab map stay for the next
        // Initialize.
        sInstance.mMonsterMap.Clear();
    }

    /// <summary>
    /// Returns null if the pool is uninitialized, the type is not mapped (as with Unknown), or
    /// every object of that type is active.
    /// </summary>
    public static GameObject Instantiate(MonsterType monsterType)
    {
        if (sInstance == null)
        {
            return null;
        }

        if (!sInstance.mMonsterMap.ContainsKey(monsterType))
        {
            return null;
        }

        List<GameObject> monsterList = sInstance.mMonsterMap[monsterType];
        foreach (GameObject monster in monsterList)
        {
            if (!monster.activeSelf)
            {
                monster.SetActive(true);
                return monster;
            }
        }

        return null;
    }

    public static void Destroy(GameObject monster)
    {
        if (sInstance == null)
        {
            return;
        }

        Enemy enemy = monster.GetComponent<Enemy>();
        if (enemy == null)
        {
            return;
        }

        // An id other than E01–E04 leaves the list null and the object untouched.
        string monsterId = enemy.GetCharacterId();

        List<GameObject> monsterList = null;
        if (monsterId == "E01")
        {
            monsterList = sInstance.mMonsterMap[MonsterType.E01];
        }
        else if (monsterId == "E02")
        {
            monsterList = sInstance.mMonsterMap[MonsterType.E02];
        }
        else if (monsterId == "E03")
        {
            monsterList = sInstance.mMonsterMap[MonsterType.E03];
        }
        else if (monsterId == "E04")
        {
            monsterList = sInstance.mMonsterMap[MonsterType.E04];
        }

        // Objects that are not in the chosen list stay active.
        if ((monsterList != null) && monsterList.Contains(monster))
        {
            monster.SetActive(false);
        }
    }

    public static int GetActiveMonsterCount()
    {
        if (sInstance == null)
        {
            return 0;
        }

        int numActive = 0;
        // Counts every active child of the parent, not only pooled objects.
        int childCount = sInstance.mParent.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject monster = sInstance.mParent.GetChild(i).gameObject;
            if (monster.activeInHierarchy)
            {
                numActive++;
            }
        }

        return numActive;
    }
}
