/*
 * Drops loot after a run of enemy deaths. Between Start and OnDestroy it listens for
 * EnemyDieMessage and counts the messages that are not in the destroy state. Once the count has
 * reached NumEnemiesForCoins, the next such message spawns a coin object at the enemy, publishes a
 * LootCollectMessage for coins or arrows, and restarts the count.
 */
using UnityEngine;
using System;

public class LootManager : MonoBehaviour, IHandle<EnemyDieMessage>
{
    public enum LootType
    {
        Coins,
        Arrows
    }

    public static int kDefaultCoinReward = 3;
    public static int kDefaultArrowReward = 5;

    public GameObject PrefabCoin;
    public GameObject PrefabArrows;

    private int mEnemyCount = 0;
    public int NumEnemiesForCoins = 10;

    void Start()
    {
        Game.Messenger.Subscribe(this);
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    public void Handle(EnemyDieMessage msg)
    {
        if (msg.mState == EnemyDieMessage.State.Destroy)
        {
            return;
        }

        // With the default of 10, ten deaths only add to the count and the eleventh drops loot, so
        // loot comes once in eleven deaths.
        if (mEnemyCount < NumEnemiesForCoins)
        {
            mEnemyCount++;
            return;
        }

        // A null enemy here leaves the count full, so the next death tries again.
        if (msg.mEnemy == null)
        {
            return;
        }

        Vector3 lootPos = msg.mEnemy.transform.localPosition;

        GameObject lootObject = UnityEngine.GameObject.Instantiate(PrefabCoin);
        lootObject.transform.localPosition = lootPos;

        // Integer Range excludes its max, so this is 0 or 1, and arrows are chosen half the time.
        bool wantsArrows = UnityEngine.Random.Range(0, 2) != 0;
        int amount = 0;

        if(wantsArrows)
        {
            amount = Game.Instance.Items.GetAccumulatedArrowCount(kDefaultArrowReward);
            if (amount == 0)
            {
                wantsArrows = false; // player has max arrows; needs to collect coins instead
                amount = kDefaultCoinReward;
            }
        }
        else
        {
            amount = kDefaultCoinReward;
        }

        if (amount > 0)
        {
            Game.Messenger.Publish(new LootCollectMessage(lootObject, (wantsArrows ? LootType.Arrows : LootType.Coins), amount));
        }

        mEnemyCount = 0;
    }
}
