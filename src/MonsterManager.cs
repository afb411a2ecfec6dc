/*
 * Spawns and removes enemies around the hero and reacts to combat and game-state messages. Each
 * frame Update counts live enemies, either in the pool or as children of the Enemies object. While
 * that count is under the current cap, it advances the MonsterWaveManager and a spawn timer whose
 * interval shrinks after every spawn. SpawnEnemy picks a ring position clear of other enemies and
 * a type from the current wave. Stab and strike messages go to KillEnemy, EnemyDie in its destroy
 * state goes to DestroyEnemy, and tutorial messages change the cap and spawn radius. Reset clears
 * everything and restarts the waves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MonsterManager : MonoBehaviour, IHandle<HeroDeathMessage>, IHandle<TutorialMessage>, IHandle<EnemyDieMessage>, IHandle<StabMessage>, IHandle<HeroStrikeMessage>, IHandle<AllowInputMessage>, IHandle<ScreenshotMessage>
{
    public enum DebugMonsterType
    {
        All,
        E01,
        E02,
        E03,
        E04
    }

    /// <summary>
    /// DestroyEnemy picks its path from the current value, so enemies made under one setting are
    /// only removed correctly under that same setting.
    /// </summary>
    public bool UseMonsterPool = false;
    public bool EnableTimer = true;
    /// <summary>
    /// Any value other than All forces every spawn to that type and bypasses the waves.
    /// </summary>
    public DebugMonsterType MonsterType = DebugMonsterType.All;

    /// <summary>
    /// Starting spawn interval; Reset copies it into mCurSpawnInterval.
    /// </summary>
    public float SpawnTime = 0.7f;
    public float SpawnAcceleration = 0.001f;  // base value for reducing monster spawn time
    public float DistanceToHero = 0.5f;

    public int MaxEnemies = 200;

    /// <summary>
    /// Live spawn interval, shrunk by SpawnAcceleration after each spawn and restored by Reset.
    /// </summary>
    private float mCurSpawnInterval = 1f;
    /// <summary>
    /// Active cap: MaxEnemies normally, 1 or 0 during tutorial stages; 0 stops both spawning and
    /// wave progress.
    /// </summary>
    private int mCurMaxEnemies;

    private StateTimer mTimer = new StateTimer(false);
    private MonsterWaveManager mWaveMgr = new MonsterWaveManager();
    private bool mIsHeroAlive = true;
    /// <summary>
    /// Set during every tutorial stage except Completed, pinning spawns to a ring of radius
    /// kTutorialSpawnDistance.
    /// </summary>
    private bool mForceSpawnDistance = false;
    private static float kMinSpawnDistance = 8f;
    private static float kMaxSpawnDistance = 16f;
    private static float kTutorialSpawnDistance = 3f;
    private static int kMaxSpawnTries = 100;

    void Start()
    {
        Game.Messenger.Subscribe(this);

        // The pool parents its objects under the Enemies object, the same object whose children
        // the non-pool path counts.
        MonsterPool.Initialize(Game.Instance.Enemies.transform);
        mCurMaxEnemies = MaxEnemies;
        // Waves must be added before Reset, because Reset calls mWaveMgr.Go, which starts the
        // first wave.
        InitWaveMgr();
        Reset();
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
        MonsterPool.Shutdown();
    }

    public void Reset()
    {
        mIsHeroAlive = true;
        DestroyAllEnemies();
        DestroyAllEnemyProjectiles();
        // Publishes a KillCountMessage so listeners refresh after the clear.
        UpdateKillCount();
        mCurSpawnInterval = SpawnTime;
        mTimer.SetTriggerTime(mCurSpawnInterval);
        mWaveMgr.Go();
    }

	void Update ()
    {
        int numActiveMonsters = 0;

        if (UseMonsterPool)
        {
            // Grows the pool by at most one object per frame.
            MonsterPool.Update();
            numActiveMonsters = MonsterPool.GetActiveMonsterCount();
        }
        else
        {
            GameObject monsterParent = Game.Instance.Enemies;
            numActiveMonsters = monsterParent.transform.childCount;
        }

        // Waves advance only while spawning is allowed, so time spent at the cap or with the timer
        // disabled does not count toward a wave.
        if ((mCurMaxEnemies > 0) && (numActiveMonsters < mCurMaxEnemies) && EnableTimer)
        {           
            // Update spawn waves
            mWaveMgr.Update(TimeManager.Instance.dtSec);

            // Update spawn timer
            if (mTimer.Update(TimeManager.Instance.dtSec))
            {
                SpawnEnemy();
                // Geometric speed-up: with the defaults the interval is 0.7 × 0.999^n, about 0.26
                // after 1000 spawns. The timer is reset with the new interval even when SpawnEnemy
                // produced nothing.
                mCurSpawnInterval *= (1 - SpawnAcceleration);
                mTimer.ResetTimer(true);
                mTimer.SetTriggerTime(mCurSpawnInterval);
            }
        }
	}

    /// <summary>
    /// Freezes both the spawn timer and the wave clock; Resume, which AllowInputMessage also
    /// triggers, restarts both.
    /// </summary>
    public void Pause()
    {
        mTimer.Pause();
        mWaveMgr.Pause();
    }

    public void Resume()
    {
        mTimer.Resume();
        mWaveMgr.Resume();
    }

    /// <summary>
    /// Six waves run in order. AddMonster takes start and end weights, which MonsterWave.Go
    /// normalizes to sum 1 and blends across the wave's duration; e.g. wave02 moves E02 from 10% to
    /// 50%. The last wave's duration is large enough that it effectively never ends, and the
    /// manager stays on the last wave in any case.
    /// </summary>
    private void InitWaveMgr()
    {
        MonsterWave wave01 = new MonsterWave(30f);
        wave01.AddMonster(DebugMonsterType.E01, 1f, 1f);
        MonsterWave wave02 = new MonsterWave(40f);
        wave02.AddMonster(DebugMonsterType.E01, 0.9f, 0.5f);
        wave02.AddMonster(DebugMonsterType.E02, 0.1f, 0.5f);
        MonsterWave wave03 = new MonsterWave(40f);
        wave03.AddMonster(DebugMonsterType.E01, 0.45f, 0.33f);
        wave03.AddMonster(DebugMonsterType.E02, 0.45f, 0.33f);
        wave03.AddMonster(DebugMonsterType.E03, 0.1f, 0.33f);
        MonsterWave wave04 = new MonsterWave(20f);
        wave04.AddMonster(DebugMonsterType.E01, 0.33f, 0.33f);
        wave04.AddMonster(DebugMonsterType.E02, 0.33f, 0.33f);
        wave04.AddMonster(DebugMonsterType.E03, 0.33f, 0.33f);
        MonsterWave wave05 = new MonsterWave(25f);
        wave05.AddMonster(DebugMonsterType.E01, 0.33f, 0.25f);
        wave05.AddMonster(DebugMonsterType.E02, 0.33f, 0.25f);
        wave05.AddMonster(DebugMonsterType.E03, 0.33f, 0.25f);
        wave05.AddMonster(DebugMonsterType.E04, 0.05f, 0.25f);
        MonsterWave wave06 = new MonsterWave(9999999);
        wave06.AddMonster(DebugMonsterType.E01, 0.25f, 0.25f);
        wave06.AddMonster(DebugMonsterType.E02, 0.25f, 0.25f);
        wave06.AddMonster(DebugMonsterType.E03, 0.25f, 0.25f);
        wave06.AddMonster(DebugMonsterType.E04, 0.25f, 0.25f);

        mWaveMgr.AddWave(wave01);
        mWaveMgr.AddWave(wave02);
        mWaveMgr.AddWave(wave03);
        mWaveMgr.AddWave(wave04);
        mWaveMgr.AddWave(wave05);
        mWaveMgr.AddWave(wave06);
    }

    private void OldTestCodeToDestroyEnemyWhenTooCloseToHero()
    {
    }

    /// <summary>
    /// Compares only horizontal distance (x and z) against every active enemy, with a strict
    /// less-than on the radius.
    /// </summary>
    private bool IntersectsEnemy(Vector3 pos, float radius)
    {
        List<GameObject> activeEnemies = Game.Instance.GetActiveEnemies();
        float sqRad = radius * radius;
        foreach (GameObject monster in activeEnemies)
        {
            Transform monsterTransform = monster.transform;
            Vector3 monsterPosTemp = monsterTransform.position;
            Vector2 monsterPos = new Vector2(monsterPosTemp.x, monsterPosTemp.z);
            Vector2 testPos = new Vector2(pos.x, pos.z);
            Vector2 toEnemy = (monsterPos - testPos);
            if (toEnemy.sqrMagnitude < sqRad)
            {
                return true;
            }
        }

        return false;
    }

    private void SpawnEnemy()
    {
        // The ±0.0001 band keeps min and max distinct while holding tutorial spawns at radius 3.
        float min = (mForceSpawnDistance) ? kTutorialSpawnDistance - 0.0001f : kMinSpawnDistance;
        float max = (mForceSpawnDistance) ? kTutorialSpawnDistance + 0.0001f : kMaxSpawnDistance;

        // create enemy
        Vector3 randomPos = GameUtils.RandomPolarExterior(min, max);
        // Retries until the point is at least 3 units (on the XZ plane) from every active enemy;
        // a ring too crowded for that keeps the last point after kMaxSpawnTries.
        int tries = 0;
        while (IntersectsEnemy(randomPos, 3f) && ++tries < kMaxSpawnTries)
        {
            randomPos = GameUtils.RandomPolarExterior(min, max);
        }

        string enemyId = string.Empty;
        GameObject prefab = null;
        DebugMonsterType enemyType = MonsterType;
        if (MonsterType == DebugMonsterType.All)
        {
            enemyType = mWaveMgr.GetMonsterType();
        }

        // Maps the chosen type to the id passed to Enemy.Init, the prefab and the pool key;
        // MonsterPool.Destroy later picks its list from an id string with the same E01–E04 values.
        MonsterPool.MonsterType monsterType = MonsterPool.MonsterType.Unknown;
        switch (enemyType)
        {
            case DebugMonsterType.E01:
                enemyId = "E01";
                prefab = Game.Instance.EnemyPrefabs.Enemy01;
                monsterType = MonsterPool.MonsterType.E01;
                break;
            case DebugMonsterType.E02:
                enemyId = "E02";
                prefab = Game.Instance.EnemyPrefabs.Enemy02;
                monsterType = MonsterPool.MonsterType.E02;
                break;
            case DebugMonsterType.E03:
                enemyId = "E03";
                prefab = Game.Instance.EnemyPrefabs.Enemy03;
                monsterType = MonsterPool.MonsterType.E03;
                break;
            case DebugMonsterType.E04:
                enemyId = "E04";
                prefab = Game.Instance.EnemyPrefabs.Enemy04;
                monsterType = MonsterPool.MonsterType.E04;
                break;
        }

        Dbg.Assert(prefab != null && enemyId != string.Empty);

        GameObject monsterObject = null;
        if (UseMonsterPool)
        {
            monsterObject = MonsterPool.Instantiate(monsterType);
        }
        else
        {
            monsterObject = Instantiate(prefab);
        }

        // The pool returns null when it has no idle object of that type yet, and this spawn is
        // then skipped.
        if (monsterObject == null)
        {
            return;
        }

        Enemy enemyScript = monsterObject.GetComponent<Enemy>();
        enemyScript.Init(enemyId);
        monsterObject.transform.position = randomPos;
        // Parenting under Enemies is what lets the non-pool count in Update see this enemy.
        monsterObject.transform.parent = Game.Instance.Enemies.transform;

        Renderer[] renderers = monsterObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            ShadowManager.SetRendererShadows(renderer);
            ShaderManager.SetShaderQuality(renderer);
        }

        Color color = GetRandomColor();
        // Published last, after position, parent and renderer settings are in place.
        Game.Messenger.Publish(new EnemySpawnMessage(enemyScript));
    }

    /// <summary>
    /// Like the ground tint, but red gets no offset, so red equals the base value while green and
    /// blue vary by up to ±0.1 around it before clamping to 0–1.
    /// </summary>
    private Color GetRandomColor()
    {
        float offsetRange = 0.1f;

        float red = 0.0f;
        float green = UnityEngine.Random.Range(-offsetRange, offsetRange);
        float blue = UnityEngine.Random.Range(-offsetRange, offsetRange);
        float baseValue = UnityEngine.Random.Range(0.3f, 1f);
        red += baseValue;
        green += baseValue;
        blue += baseValue;

        return new Color(Mathf.Clamp01(red), Mathf.Clamp01(green), Mathf.Clamp01(blue));
    }

    /// <summary>
    /// Sets the colour on every material of each renderer that GameUtils.GetComponents collects;
    /// Unity's Renderer.materials returns per-renderer instances, so shared materials are left
    /// unchanged.
    /// </summary>
    private void SetColor(GameObject obj, Color color)
    {
        List<Renderer> renderers = new List<Renderer>();
        GameUtils.GetComponents(obj.transform, ref renderers);
        foreach (Renderer renderer in renderers)
        {
            foreach (Material mat in renderer.materials)
            {
                mat.color = color;
            }
        }
    }

    /// <summary>
    /// The pool path only deactivates the object so it can be reused; the other path destroys it.
    /// </summary>
    public void DestroyEnemy(Enemy enemy)
    {
        if (UseMonsterPool)
        {
            MonsterPool.Destroy(enemy.gameObject);
        }
        else
        {
            DestroyObject(enemy.gameObject);
        }
    }

    /// <summary>
    /// The count is read once. Unity defers Destroy until after the current update, and pooled
    /// objects are only deactivated, so the children stay in place and every index remains valid
    /// during the loop.
    /// </summary>
    private void DestroyAllEnemies()
    {
        GameObject enemiesParent = Game.Instance.Enemies;

        int count = enemiesParent.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform enemyTransform = enemiesParent.transform.GetChild(i);
            Enemy enemy = enemyTransform.GetComponent<Enemy>();
            DestroyEnemy(enemy);
        }
    }

    private void DestroyAllEnemyProjectiles()
    {
        GameObject projectilesParent = Game.Instance.EnemyProjectiles;
        if (projectilesParent == null)
        {
            return;
        }

        // Destroy is deferred, so the child indices stay valid while the loop runs.
        int count = projectilesParent.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform projectileTransform = projectilesParent.transform.GetChild(i);
            GameObject projectile = projectileTransform.gameObject;
            GameObject.Destroy(projectile);
        }
    }

    private void UpdateKillCount()
    {
        Game.Messenger.Publish(new KillCountMessage());
    }

    /// <summary>
    /// Points are awarded only while the hero has not expired; the hit, the death sound and the
    /// kill-count update happen either way.
    /// </summary>
    private void KillEnemy(Enemy enemy, Weapon weapon)
    {
        enemy.Hit(weapon);

        if (mIsHeroAlive)
        {
            PointsManager.Instance.AddKillPoints(1, enemy.GetCharacterId());
        }

        AudioUtils.PlaySound(enemy.GetAudioSource(), enemy.DieSounds, UnityEngine.Random.Range(0.5f, 1.0f), UnityEngine.Random.Range(0.85f, 1.15f));
        UpdateKillCount();
    }

    /// <summary>
    /// Dead enemies are skipped so a second stab on the same body neither hits again nor scores.
    /// Only Projectile and Melee weapons kill; other weapon types are ignored.
    /// </summary>
    public void Handle(StabMessage msg)
    {
        Enemy enemy = GameUtils.GetEnemy(msg.mStabObject);
        if (enemy != null)
        {
            if (!enemy.IsAlive())
            {
                return;
            }

            if (msg.mWeapon.Type == Weapon.WeaponType.Projectile)
            {
                KillEnemy(enemy, msg.mWeapon);
            }
            else if (msg.mWeapon.Type == Weapon.WeaponType.Melee)
            {
                KillEnemy(enemy, msg.mWeapon);
            }
        }
    }

    /// <summary>
    /// Acts only on non-start strike states with a charged weapon. It then kills every living enemy
    /// whose squared distance to the hero is at most 2.8² = 7.84.
    /// </summary>
    public void Handle(HeroStrikeMessage msg)
    {
        if (msg.mState == HeroStrikeMessage.State.Start)
        {
            return;
        }

        if (!msg.mWeapon.GetChargeState())
        {
            return;
        }

        // iterate over enemies
        // test distance. if less than radius, kill enemy
        List<GameObject> activeEnemies = Game.Instance.GetActiveEnemies();
        int numKilled = 0;
        foreach (GameObject monster in activeEnemies)
        {
            Transform tf = monster.transform;
            Enemy enemy = tf.GetComponent<Enemy>();
            if (!enemy.IsAlive())
            {
                continue;
            }

            float sqDist = GameUtils.GetSqDistToHero(enemy);
            if (sqDist <= 2.8f * 2.8f)
            {
                KillEnemy(enemy, msg.mWeapon);
                numKilled++;
            }
        }
    }

    /// <summary>
    /// Only the Destroy state removes the enemy here; other states are left to listeners such as
    /// LootManager.
    /// </summary>
    public void Handle(EnemyDieMessage msg)
    {
        if (msg.mState == EnemyDieMessage.State.Destroy)
        {
            Enemy enemy = msg.mEnemy;
            if (enemy != null)
            {
                DestroyEnemy(enemy);
            }
        }
    }

    public void Handle(AllowInputMessage msg)
    {
        Resume();
    }

    /// <summary>
    /// Restores each active enemy's normal material for the screenshot.
    /// </summary>
    public void Handle(ScreenshotMessage msg)
    {
        List<GameObject> activeEnemies = Game.Instance.GetActiveEnemies();
        foreach (GameObject monster in activeEnemies)
        {
            Enemy enemy = monster.GetComponent<Enemy>();
            enemy.SetNormalMaterial();
        }
    }

    /// <summary>
    /// A starting message clears enemies and projectiles first. The cap then depends on the stage:
    /// 1 by default, 0 for Special, Status and Final, and MaxEnemies once Completed, which also
    /// ends the fixed tutorial spawn radius.
    /// </summary>
    public void Handle(TutorialMessage msg)
    {
        if (msg.mStart)
        {
            DestroyAllEnemies();
            DestroyAllEnemyProjectiles();
        }

        switch (msg.mStage)
        {
            default:
                mCurMaxEnemies = 1;
                break;
            case Tutorial.Stage.Special:
            case Tutorial.Stage.Status:
            case Tutorial.Stage.Final:
                mCurMaxEnemies = 0;
                break;
            case Tutorial.Stage.Completed:
                mCurMaxEnemies = MaxEnemies;
                break;
        }

        mForceSpawnDistance = msg.mStage != Tutorial.Stage.Completed;
    }

    /// <summary>
    /// Only an expired death stops kill points; Reset marks the hero alive again.
    /// </summary>
    public void Handle(HeroDeathMessage msg)
    {
        if (msg.mExpired)
        {
            mIsHeroAlive = false;
        }
    }
}
