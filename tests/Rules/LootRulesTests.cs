// Loot (LootManager, ItemsBehaviour): the 11th kill drops loot; arrows are capped to the quiver's room
// (ArrowCountMax 99 in the scene), and a full quiver gets coins instead.
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    public class LootRulesTests
    {
        [Theory]
        [InlineData(97, LootManager.LootType.Arrows, 2)]
        [InlineData(99, LootManager.LootType.Coins, 3)]
        public void ArrowDrop_IsCappedAtTheQuiversRoom_FullQuiverGetsCoins(int arrows, LootManager.LootType type, int amount)
        {
            // The same seed and play: the 11th kill's draw asks for arrows.
            GamePlayer p = RulePlay.InGame(2);
            RulePlay.FinishTutorial(p);
            GameDebug.Instance.SetGodMode(true);
            Weapon bow = Game.Instance.Hero.GetWeapon(Hero.SelectedWeaponType.Ranged);
            bow.SetAmmoCount(arrows);
            Recorder<LootCollectMessage> loot = RulePlay.Record<LootCollectMessage>();

            RulePlay.Kill(p, 10);
            Assert.Empty(loot.Got);
            RulePlay.Kill(p, 1);
            LootCollectMessage drop = Assert.Single(loot.Got);
            Assert.Equal((type, amount), (drop.mLootType, drop.mCount));
            Assert.Equal(99, bow.GetAmmoCount());
            Assert.Equal(type == LootManager.LootType.Coins ? 3 : 0, PointsManager.Instance.GetCoins());
        }
    }
}
