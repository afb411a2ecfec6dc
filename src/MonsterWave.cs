/*
 * Describes one spawn wave: a duration plus, for each monster type, a start and an end weight. Go
 * normalizes the weights and starts the timer. GetMonsterType blends each weight by the elapsed
 * fraction and draws a type at random. Update advances the timer and reports when the wave's time
 * is up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MonsterWave
{
    /// <summary>
    /// Holds a start/end weight pair, or inside GetMonsterType a cumulative band [mMin, mMax).
    /// </summary>
    public class Monster
    {
        public float mMin = 1f;
        public float mMax = 1f;

        public Monster(float min, float max)
        {
            mMin = min;
            mMax = max;
        }
    }

    private StateTimer mTimer = new StateTimer(false);

    public float mDuration = 10f;
    /// <summary>
    /// Sorted by enum value, so bands in GetMonsterType always run E01, E02, E03, E04.
    /// </summary>
    private SortedDictionary<MonsterManager.DebugMonsterType, Monster> mMonsters = new SortedDictionary<MonsterManager.DebugMonsterType, Monster>();

    public MonsterWave(float duration)
    {
        mDuration = duration;
    }

    /// <summary>
    /// Add throws if the same type is added twice.
    /// </summary>
    public void AddMonster(MonsterManager.DebugMonsterType monsterType, float startDensity, float endDensity)
    {
        mMonsters.Add(monsterType, new Monster(startDensity, endDensity));
    }

    public void Normalize()
    {
        // normalize the densities of all enemies
        if (mMonsters.Count == 0)
        {
            return;
        }

        // Start and end sets are scaled separately, each to sum 1. E.g. start weights 0.33, 0.33,
        // 0.33, 0.05 sum to 1.04, so E04 becomes about 0.048. A set that already sums to 1 is
        // unchanged, so repeated Go calls keep the result.
        float minSum = 0f;
        float maxSum = 0f;
        foreach (MonsterManager.DebugMonsterType monsterType in mMonsters.Keys)
        {
            minSum += mMonsters[monsterType].mMin;
            maxSum += mMonsters[monsterType].mMax;
        }

        Dbg.Assert((minSum > 0f) && (maxSum > 0f), "Incorrectly specified densities");

        float minMultiplier = 1 / minSum;
        float maxMultiplier = 1 / maxSum;

        foreach (MonsterManager.DebugMonsterType monsterType in mMonsters.Keys)
        {
            mMonsters[monsterType].mMin *= minMultiplier;
            mMonsters[monsterType].mMax *= maxMultiplier;
        }
    }

    public void Go()
    {
        Normalize();

        mTimer.SetTriggerTime(mDuration);
        mTimer.ResetTimer(true);
    }

    public MonsterManager.DebugMonsterType GetMonsterType()
    {
        // Mathf.Lerp clamps its t to 0–1, so time past the end uses the end weights.
        float percentageThroughWave = mTimer.GetElapsedPercentage();

        // calculate the current density for each monster
        // then sort from lowest to highest
        SortedDictionary<MonsterManager.DebugMonsterType, Monster> currentDensities =
            new SortedDictionary<MonsterManager.DebugMonsterType, Monster>();

        // E.g. halfway through weights 0.9→0.5 and 0.1→0.5, E01 gets 0.7, giving band [0, 0.7),
        // and E02 gets 0.3, giving [0.7, 1.0).
        float currentMin = 0f;
        foreach (KeyValuePair<MonsterManager.DebugMonsterType, Monster> pair in mMonsters)
        {
            Monster m = pair.Value;
            float lerpVal = Mathf.Lerp(m.mMin, m.mMax, percentageThroughWave);
            float currentMax = currentMin + lerpVal;
            currentDensities.Add(pair.Key, new Monster(currentMin, currentMax));
            currentMin = currentMax;
        }

        // generate a random number to choose monster
        float rand = UnityEngine.Random.Range(0f, 1f);
        // A draw of 0.8 falls in [0.7, 1.0) and picks E02; a draw inside no band falls through to
        // All.
        foreach (KeyValuePair<MonsterManager.DebugMonsterType, Monster> pair in currentDensities)
        {
            Monster m = pair.Value;
            if ((rand >= m.mMin) && (rand < m.mMax))
            {
                return pair.Key;
            }
        }

        return MonsterManager.DebugMonsterType.All;
    }

    public bool Update(float dtSec, float scale = 1f)
    {
        return mTimer.Update(dtSec, scale);
    }
}
