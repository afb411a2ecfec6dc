// Entitlements (EntitlementManager, CharacterCatalog, models/heroes/heromanifest.txt): "_@N" prices an
// id, the player prefs key is the id without its markers, "_#h" ties a costume to Halloween.
using UnityEngine;
using Xunit;
using Type = CharacterCatalog.PrefabType;

namespace Tests.Rules
{
    public class EntitlementRulesTests
    {
        [Fact]
        public void LoadingTheCatalog_LocksPricedItemsAtTheirPrice_UnderKeysWithoutMarkers()
        {
            // Nothing has been queried before this point, so any PlayerPrefs keys checked below
            // must have been written while the catalog loaded.
            RulePlay.CharacterMenu(21);
            EntitlementManager em = EntitlementManager.Instance;
            int price;

            Assert.False(em.IsEntitledToCharacter("A", "03_@12", out price));
            Assert.Equal(12, price);
            // The price is stored under the character id with its "_@12" marker removed, so the
            // key is "A.03".
            Assert.Equal(12, PlayerPrefs.GetInt("A.03"));
            Assert.True(em.IsEntitledToCharacter("A", "01", out price));
            // An id with no price marker is entitled outright and gets no key at all.
            Assert.False(PlayerPrefs.HasKey("A.01"));
            // A costume without a price is free even on a character that is still locked.
            Assert.True(em.IsEntitledToCostume("A", "03_@12", "02", Type.Body, out price));

            // Each prefab type has its own key suffix: h for hair, f for head and b for body.
            foreach ((Type type, char id) in new[] { (Type.Hair, 'h'), (Type.Head, 'f'), (Type.Body, 'b') })
            {
                Assert.False(em.IsEntitledToCostume("A", "01", "03_@6", type, out price));
                Assert.Equal(6, price);
                Assert.Equal(6, PlayerPrefs.GetInt("A.01.03." + id));
                // "04_#h_@6" was never queried, yet its key exists, so loading the catalog wrote
                // it. Only the "_@6" price marker is stripped; the "_#h" occasion marker stays in
                // the key.
                Assert.Equal(6, PlayerPrefs.GetInt("A.01.04_#h." + id));
                Assert.True(em.IsEntitledToCostume("A", "01", "02", type, out price));
            }
        }

        [Fact]
        public void AnUnboughtItem_IsRepricedFromTheManifestAtTheNextLoad()
        {
            string data = RulePlay.NewDataDir();
            GamePlayer p = RulePlay.CharacterMenu(22, data);
            // As an older manifest with another price would have left it.
            EntitlementManager.Instance.SaveCharacterEntitlementState("A", "03_@15");
            // The stored value comes from the id, so "03_@15" gives 15.
            Assert.Equal(15, PlayerPrefs.GetInt("A.03"));
            p.Close();

            // Reopening with the same data folder reads the manifest again. Because the item was
            // never bought, its stored 15 is replaced by the manifest's 12.
            RulePlay.CharacterMenu(22, data);
            int price;
            Assert.False(EntitlementManager.Instance.IsEntitledToCharacter("A", "03_@12", out price));
            Assert.Equal(12, price);
        }

        [Fact]
        public void OccasionCostume_IsOfferedOnlyWhileItsOccasionRuns()
        {
            RulePlay.CharacterMenu(23);
            CharacterMenu menu = Object.FindObjectOfType<CharacterMenu>();
            CostumeObjectMap bodies = menu.Catalog.GetPrefabsOfType("A", "01", Type.Body, menu.Filter);
            Occasion now = OccasionManager.Instance.GetCurrentOccasion();

            // The Halloween body is listed exactly when the current occasion is of type "h", so
            // this check holds on any date.
            Assert.Equal(now != null && now.IsOfType("h"), bodies.ContainsKey("04_#h_@6"));
            Assert.True(bodies.ContainsKey("01"));
            // Bodies with no marker, or with only a price marker, are offered regardless of the
            // occasion.
            Assert.True(bodies.ContainsKey("03_@6"));
        }
    }
}
