/*
 * Tests the upgrade dialog shared by the workstation, elevator and store level buttons. It covers
 * opening the dialog, choosing a step of 1, 10, 50 or max levels, paying, and the cases of short
 * coins, the last table row and the interstitial on close. StartWith seeds a save and restarts
 * from it, so the scene is built from those values. Expected costs come from the dialog's cost
 * label or from sums over DRResturant prices, and are checked against the coin balance after
 * buying.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LorleVan.Tests
{
    public class UpgradeDialogTests
    {
        private static string Text(string path) { return Game.Find<Text>(path).text; }

        /// <summary>
        /// The values are written first and then the save is restarted, so the game loads with this
        /// coin count and player level.
        /// </summary>
        private static string StartWith(int coins, int playerLevel = 1)
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetGuideStep(10);
            GameEntry.PersistentData.SetCoinCount(coins);
            GameEntry.PersistentData.SetPlayerLevel(playerLevel);
            Game.Start(save);
            return save;
        }

        [Fact]
        public void EachLevelButtonOpensItsDialogAndBuysOneLevel()
        {
            StartWith(100);
            foreach ((string button, string label) in new[] { ("Workstation_101/Conveyor/LevelButton", "Workstation_101/Conveyor/LevelButton/LevelText"),
                ("Elevator/LevelUpButton", "Elevator/LevelUpButton/LevelText"), ("Store/Canvas1/LevelupButton", "Store/Canvas1/LevelupButton/LevelText") })
            {
                BigInteger coins = GameEntry.PersistentData.GetCoinCount();
                Game.Tap(button);
                Engine.Run(1f);
                // The cost is read from the dialog before buying, so the check follows whatever
                // the table prices are.
                BigInteger cost = new BigInteger(Text("LevelUpBase/UpgradeCostText"));
                Game.Tap("LevelUpBase/UpButton");
                Engine.Run(0.5f);
                Assert.Equal("Lv.2", Text(label));
                Assert.Equal(coins - cost, GameEntry.PersistentData.GetCoinCount());
                Game.Tap("LevelUpBase/CloseButton");
                Engine.Run(1f);
            }
            Assert.Equal(2, GameEntry.PersistentData.GetBurgerLevel(101));
            Assert.Equal(2, GameEntry.PersistentData.GetElevetorLevel(0));
            Assert.Equal(2, GameEntry.PersistentData.GetResturantLevel(0));
            // After the three level-ups, 30 of the 100 coins are left.
            Assert.Equal(30, GameEntry.PersistentData.GetCoinCount());
        }

        [Fact]
        public void StepsSumTheirLevelsCostsAndShortCoinsBuyNothing()
        {
            StartWith(100);
            Game.Tap("Workstation_101/Conveyor/LevelButton");
            Engine.Run(1f);
            // Max takes the levels whose running cost the coins cover: 20 + 40, not + 60.
            Game.Tap("LevelUpBase/ButtonMax");
            // Max adds levels while the running total fits: 20 + 40 = 60 is at most 100, but
            // adding 60 would make 120.
            Assert.Equal("60", Text("LevelUpBase/UpgradeCostText"));
            Game.Tap("LevelUpBase/UpButton");
            Assert.Equal(3, GameEntry.PersistentData.GetBurgerLevel(101));
            // 100 - 60 leaves 40 coins.
            Assert.Equal(40, GameEntry.PersistentData.GetCoinCount());

            Game.Tap("LevelUpBase/Button1x");
            // The next single level costs more than the 40 coins left, so nothing is bought and a
            // tip message opens instead.
            Game.Tap("LevelUpBase/UpButton");
            Engine.Run(0.5f);
            Assert.Equal(3, GameEntry.PersistentData.GetBurgerLevel(101));
            Assert.Equal(40, GameEntry.PersistentData.GetCoinCount());
            Assert.NotNull(Game.Form<TipMessageForm>(UIFormId.TipMessageForm));
            Game.Tap("LevelUpBase/CloseButton");
            Engine.Run(2f);

            // 10x: the costs of elevator levels 2 to 11, 2555 in all.
            GameEntry.PersistentData.SetCoinCount(2555);
            Game.Tap("Elevator/LevelUpButton");
            Engine.Run(1f);
            Game.Tap("LevelUpBase/Button10x");
            Game.Tap("LevelUpBase/UpButton");
            Assert.Equal(11, GameEntry.PersistentData.GetElevetorLevel(0));
            Assert.Equal(0, GameEntry.PersistentData.GetCoinCount());
        }

        [Fact]
        public void FiftyLevelsFromTheFirstThenMaxStopsAtTheLastRow()
        {
            StartWith(0);
            BigInteger sum = 0;
            // Sums the store prices of levels 2 to 51 for scene 1, which is what +50 from level 1
            // costs.
            foreach (DRResturant row in GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == 1 && p.Level > 1 && p.Level <= 51))
            {
                sum += row.Price;
            }
            GameEntry.PersistentData.SetCoinCount(sum);
            Game.Tap("Store/Canvas1/LevelupButton");
            Engine.Run(1f);
            Game.Tap("LevelUpBase/Button50x");
            Assert.Equal("Level + 50", Text("LevelUpBase/UpgradeLevelText"));
            Game.Tap("LevelUpBase/UpButton");
            Engine.Run(0.5f);
            Assert.Equal("Lv.51", Text("Store/Canvas1/LevelupButton/LevelText"));
            Assert.Equal(0, GameEntry.PersistentData.GetCoinCount());

            // With ample coins, Max stops at level 60, the last row, giving only +9.
            GameEntry.PersistentData.SetCoinCount(new BigInteger("1000000000000"));
            Game.Tap("LevelUpBase/ButtonMax");
            Assert.Equal("Level + 9", Text("LevelUpBase/UpgradeLevelText"));
            Game.Tap("LevelUpBase/UpButton");
            Assert.Equal(60, GameEntry.PersistentData.GetResturantLevel(0));
            // At the last row the Max step is disabled.
            Assert.False(Game.Find<Button>("LevelUpBase/ButtonMax").interactable);
        }

        [Fact]
        public void ClosingADialogShowsTheTimedInterstitialOnlyAfterTheInterval()
        {
            StartWith(0, 4);
            AndroidActivity.Calls.Clear();
            Game.Tap("Elevator/LevelUpButton");
            Game.Tap("LevelUpBase/CloseButton");
            Engine.Run(1f);
            // Closing right after the game starts shows no interstitial.
            Assert.DoesNotContain(AndroidActivity.Calls, c => c.Contains("ShowInterstitialAD"));

            // Moving the last interstitial time back 61 seconds makes the next close show one.
            Global.IntAdShowTime = DateTime.Now.AddSeconds(-61);
            Game.Tap("Elevator/LevelUpButton");
            Game.Tap("LevelUpBase/CloseButton");
            Engine.Run(1f);
            Assert.Contains(AndroidActivity.Calls, c => c.Contains("ShowInterstitialAD"));
            // The close also reports an elevatorLevelup event.
            Assert.Contains(AndroidActivity.Calls, c => c.Contains("elevatorLevelup"));
        }
    }
}
