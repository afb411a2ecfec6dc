/*
 * Runs a list of waves in order, moving on each time the current wave's timer fires and staying on
 * the last wave. Go restarts from the first wave and needs at least one wave added. Pause only
 * freezes Update, while GetMonsterType keeps drawing from the current wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterWaveManager
{
    private int mWaveIndex = 0;
    private bool mRunning = true;
    private List<MonsterWave> mWaves = new List<MonsterWave>();    
        
    public MonsterWaveManager() { }

    public void AddWave(MonsterWave wave)
    {
        mWaves.Add(wave);
    }
    
    public void Go()
    {
        mWaveIndex = 0;
        mWaves[mWaveIndex].Go();
    }

    public void Pause()
    {
        mRunning = false;
    }

    public void Resume()
    {
        mRunning = true;
    }

    public MonsterManager.DebugMonsterType GetMonsterType()
    {
        return mWaves[mWaveIndex].GetMonsterType();
    }

    public void Update(float dtSec, float scale = 1f)
    {
        if (mWaves.Count == 0)
        {
            return;
        }

        if (!mRunning)
        {
            return;
        }

        bool waveEnded = mWaves[mWaveIndex].Update(dtSec, scale);
        if (waveEnded)
        {
            mWaveIndex++;
            if (mWaveIndex >= mWaves.Count)
            {
                // Once past the end, the last wave restarts each time it ends.
                mWaveIndex = mWaves.Count - 1;
            }

            mWaves[mWaveIndex].Go();
        }
    }
}
