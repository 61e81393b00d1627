/*
 * Tests ShopForm through the harness. It covers the two tabs and closing the shop. It covers store
 * purchases that go through AndroidActivity and succeed or fail depending on AndroidActivity.Paid.
 * It covers free gems by video with an hourly cooldown and a daily cap. It also covers coin packs,
 * VIP and super burger levels and the earning boost, all bought with gems. Results are read from
 * PersistentData, from the form's texts, and from the coins an order of 10 pays. Cooldowns and
 * expiry are tested by moving saved times back in the settings file and restarting from the save,
 * rather than waiting.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LorleVan.Tests
{
    public class ShopTests
    {
        private static PersistentData Data => GameEntry.PersistentData;

        /// <summary>
        /// This is the text of the tip message, where the shop shows its refusals and
        /// confirmations.
        /// </summary>
        private static string Tip => Game.Find<Text>("TipMessageForm/TextTip").text;

        /// <summary>
        /// Uses activeInHierarchy, so a child of a hidden panel counts as hidden.
        /// </summary>
        private static bool Active(string path) { return Game.Find<Transform>(path).gameObject.activeInHierarchy; }

        private static bool Interactable(string path) { return Game.Find<Button>(path).interactable; }

        /// <summary>
        /// The coins an order of 10 pays under the boosts now in force; a result of 10 means no
        /// boost is active.
        /// </summary>
        private static BigInteger OrderOf10 => BurgerUtility.BurgerCoin(10, false);

        /// <summary>Starts the game (a new one, or the saved one) and opens the shop on the given tab.</summary>
        private static string OpenShop(string save = null, bool shopTab = false)
        {
            save = Game.Start(save);
            Game.Tap("GameForm/ShopButton");
            // The shop opens on the selected panel, and this tap switches it to the shop panel.
            if (shopTab) Game.Tap("ShopForm/ShopButton");
            // The save is returned so that a test can later restart the same game.
            return save;
        }

        /// <summary>Moves a time that PersistentData saved (under its key) to the given time.</summary>
        private static void SaveTime(string key, DateTime time)
        {
            // PersistentData reads these times back as tick counts, and Save writes the settings
            // file that the next start loads.
            GameEntry.Setting.SetString(key, time.Ticks.ToString());
            GameEntry.Setting.Save();
        }

        private static void Buy(string button)
        {
            Game.Tap(button);
            // The short run lets the purchase take effect and its tip appear before the asserts.
            Engine.Run(0.2f);
        }

        [Fact]
        public void TabButtonsSwitchThePanels()
        {
            OpenShop();
            Assert.True(Active("ShopForm/SelectedPanel"));
            Assert.False(Active("ShopForm/ShopPanel"));
            Game.Tap("ShopForm/ShopButton");
            Assert.False(Active("ShopForm/SelectedPanel"));
            Assert.True(Active("ShopForm/ShopPanel"));
            Game.Tap("ShopForm/SelectedButton");
            Assert.True(Active("ShopForm/SelectedPanel"));
            Assert.False(Active("ShopForm/ShopPanel"));
        }

        [Fact]
        public void BackKeyAndCloseButtonCloseTheShop()
        {
            OpenShop();
            // The back key is expected to report that it handled the press and to close the shop.
            Assert.True(UGuiForm.BackKey());
            Assert.Null(Game.Form<ShopForm>(UIFormId.ShopForm));
            Game.Tap("GameForm/ShopButton");
            Game.Tap("ShopForm/CloseButton");
            Assert.Null(Game.Form<ShopForm>(UIFormId.ShopForm));
        }

        [Fact]
        public void UnpaidPurchasesShowTheFailureAndCreditNothing()
        {
            OpenShop();
            // Counting from here keeps the calls made while starting the game out of the check.
            int calls = AndroidActivity.Calls.Count;
            foreach (string button in new[] { "NPGiftButton", "NoAdButton", "DiamondButton1", "DiamondButton2", "DiamondButton3",
                "DiamondButton4", "LobbyButton", "DutyButton" })
            {
                Buy(button);
                Assert.Equal("Payment not completed", Tip);
            }
            // Each of the eight buttons starts one BuyProduct call, but none is paid, so no gems,
            // flags or purchase counts change.
            Assert.Equal(8, AndroidActivity.Calls.Skip(calls).Count(c => c.StartsWith("[android] BuyProduct(burger.tapper.")));
            Assert.Equal(0, Data.GetDiamondCount());
            Assert.False(Data.NoAdFlag() || Data.GetNewPlayerGiftFlag() || Data.GetLobbyFlag() || Data.GetDutyFlag());
            Assert.Equal(0, Data.GetBuyDiamondTimes(0));
        }

        [Fact]
        public void PaidPurchasesAreCreditedAsBought()
        {
            OpenShop();
            AndroidActivity.Paid = true;
            // The new-player gift before ads are removed: the gems of param row 25, no ads, the gift.
            Buy("NPGiftButton");
            Assert.Equal(100, Data.GetDiamondCount());
            Assert.True(Data.NoAdFlag() && Data.GetNewPlayerGiftFlag());
            // A pack pays its base and free gems, counts the purchase and is consumed; pack 1 sells out after 3.
            Buy("DiamondButton2");
            // Pack 2 (index 1) brings 330 gems, raising the count from 100 to 430.
            Assert.Equal(430, Data.GetDiamondCount());
            Assert.Equal(1, Data.GetBuyDiamondTimes(1));
            Assert.StartsWith("[android] ConsumePurchase({", AndroidActivity.Calls.Last());
            for (int i = 0; i < 3; i++) Buy("DiamondButton1");
            // Three of pack 1 add 60 each (180 in all) to reach 610, after which its button is
            // disabled and shows sold out.
            Assert.Equal(610, Data.GetDiamondCount());
            Assert.False(Interactable("DiamondButton1"));
            Assert.True(Active("DiamondButton1/Panel_Status/Panel_SoldOut"));
            Buy("LobbyButton");
            Buy("DutyButton");
            Assert.True(Data.GetLobbyFlag() && Data.GetDutyFlag());
            Assert.False(Interactable("LobbyButton") || Interactable("DutyButton"));

            // Ads removed first: then the gift is the diamond gift of param row 26.
            OpenShop();
            AndroidActivity.Paid = true;
            Buy("NoAdButton");
            Assert.True(Data.NoAdFlag());
            Assert.False(Data.GetNewPlayerGiftFlag());
            Assert.Equal("Ads removed!", Tip);
            Buy("NPGiftButton");
            // The new game started with no gems, so these 100 come from the diamond gift alone.
            Assert.Equal(100, Data.GetDiamondCount());
            Assert.True(Data.GetNewPlayerGiftFlag());
        }

        [Fact]
        public void FreeGemsByAdThenCooldownThenDailyCap()
        {
            string save = OpenShop();
            Buy("FreeDiamondButton");
            // One video gives 10 gems and starts an hour's cooldown, which the slider text counts
            // down from 00:59:5x.
            Assert.Equal(10, Data.GetDiamondCount());
            Assert.Matches("^00:59:5", Game.Find<Text>("SliderText").text);
            Assert.True(Active("SliderText"));
            // During the cooldown the button shows no video.
            Buy("FreeDiamondButton");
            Assert.Equal(10, Data.GetDiamondCount());

            // The cooldown of an hour is over.
            SaveTime("FreeDiamondTime", DateTime.Now.AddMinutes(-61));
            // The restart reads the moved time: the cooldown is over, so the countdown hides and
            // another video gives 10 more.
            OpenShop(save);
            Assert.False(Active("SliderText"));
            Buy("FreeDiamondButton");
            Assert.Equal(20, Data.GetDiamondCount());

            // Three taken today: the button refuses until the next day.
            Data.SetGotFreeDiamondTimes(3);
            // With three already taken today, the restarted shop disables the button and shows
            // Text_More.
            OpenShop(save);
            Assert.False(Interactable("FreeDiamondButton"));
            Assert.True(Active("FreeDiamondButton/Image_BG/Text_More"));
            // Moving the last time to yesterday starts a new day's count, so the button works
            // again.
            SaveTime("FreeDiamondTime", DateTime.Today.AddDays(-1));
            OpenShop(save);
            Assert.True(Interactable("FreeDiamondButton"));
        }

        [Fact]
        public void CoinsForGemsAtRisingPricesUntilGemsAreShort()
        {
            string save = Game.Start();
            Data.SetPlayerLevel(2);
            Data.SetDiamondCount(100);
            // These three high purchases, made straight on PersistentData, leave gems at 100 and
            // coins at 0 (the low pack later brings the total to just 300). They do raise the high
            // price to its last step, 80.
            for (int i = 0; i < 3; i++) Data.BuyCoins(true);
            OpenShop(save, true);
            // The high price stays at its last step.
            Assert.Equal("80", Game.Find<Text>("HighCoinPriceText").text);
            Game.Tap("LowCoinButton");
            // At level 2 the low pack costs 10 gems for 300 coins, and its price then rises to 15.
            Assert.Equal(90, Data.GetDiamondCount());
            Assert.Equal(300, Data.GetCoinCount());
            Assert.Equal("15", Game.Find<Text>("LowCoinPriceText").text);
            // After a second, the shop's counters show the new totals.
            Engine.Run(1f);
            Assert.Equal("90", Game.Find<Text>("ShopForm/DiamondText").text);
            Assert.Equal("300", Game.Find<Text>("ShopForm/CoinText").text);
            Game.Tap("HighCoinButton");
            Assert.Equal(10, Data.GetDiamondCount());
            // The high pack costs 80 gems (90 down to 10) and brings 1500 coins (300 up to 1800).
            Assert.Equal(1800, Data.GetCoinCount());
            Engine.Run(2.5f);
            Game.Tap("LowCoinButton");
            // The low pack now needs 15 gems and only 10 remain, so the purchase is refused and
            // nothing changes.
            Assert.Equal("Not enough diamonds!", Tip);
            Assert.Equal(10, Data.GetDiamondCount());
            Assert.Equal(1800, Data.GetCoinCount());
            // The main screen shows the bought coins once the shop is closed.
            Game.Tap("ShopForm/CloseButton");
            // 1800 in CustomString form reads 1.8K.
            Assert.Equal(((BigInteger)1800).CustomString(), Game.Find<Text>("GameForm/CoinText").text);
        }

        [Fact]
        public void VipAndSuperBurgerLevelsRiseForGemsUpToTheirLastRow()
        {
            string save = Game.Start();
            Data.SetDiamondCount(600);
            OpenShop(save, true);
            // Each button is tapped four times; the fourth tap finds the level already at its last
            // row, 3.
            for (int i = 0; i < 4; i++)
            {
                Game.Tap("VipLevelButton");
                Game.Tap("SuperBurgerButton");
            }
            Assert.Equal(3, Data.GetVipLevel());
            Assert.Equal(3, Data.GetSuperBurgerLevel());
            // The three VIP levels cost 350 gems and the three super burger levels 210, leaving
            // 40.
            Assert.Equal(600 - 350 - 210, Data.GetDiamondCount());
            Assert.False(Interactable("VipLevelButton") || Interactable("SuperBurgerButton"));
            Assert.True(Active("ImgVipMaxPanel") && Active("ImgMaxPanel"));
        }

        [Fact]
        public void GemPurchasesRefuseWhenGemsAreShort()
        {
            // A new game has no gems, so each of these purchases is refused with the same tip.
            OpenShop(null, true);
            foreach (string button in new[] { "VipLevelButton", "SuperBurgerButton", "EarningButton1", "HighCoinButton" })
            {
                Game.Tap(button);
                Assert.Equal("Not enough diamonds!", Tip);
                Engine.Run(2.5f);
            }
            Assert.Equal(0, Data.GetVipLevel());
            Assert.Equal(0, Data.GetSuperBurgerLevel());
            // No earning boost is recorded.
            Assert.Null(Data.GetEarningData());
            Assert.Equal(0, Data.GetCoinCount());
        }

        [Fact]
        public void EarningBoostMultipliesOrderCoinsWhileItRuns()
        {
            string save = Game.Start();
            Data.SetDiamondCount(20);
            OpenShop(save, true);
            // Boost 3 costs all 20 gems and triples the order coin, from 10 to 30.
            Buy("EarningButton3");
            Assert.Equal(0, Data.GetDiamondCount());
            Assert.Equal(30, OrderOf10);
            Assert.True(Active("OperatingText3"));
            Assert.False(Active("OperatingText1"));
            // While one boost runs, its operating text shows and the other boost buttons are
            // disabled.
            Assert.False(Interactable("EarningButton1"));
            // A new game pays plainly; a restart while the boost runs keeps it; once its 30 minutes are over, plainly again.
            Game.Start();
            Assert.Equal(10, OrderOf10);
            Game.Start(save);
            Assert.Equal(30, OrderOf10);
            SaveTime("EarningTime", DateTime.Now.AddMinutes(-31));
            // No restart is needed here: with the start moved 31 minutes back, the 30-minute boost
            // ends within 1.1 s of play.
            Engine.Run(1.1f);
            Assert.Equal(10, OrderOf10);
        }

        [Fact]
        public void LobbyManagerDoublesOrderCoinsOnceBoughtAndAfterARestart()
        {
            string save = OpenShop();
            AndroidActivity.Paid = true;
            Buy("LobbyButton");
            // The bought lobby manager doubles the order coin. It belongs to the save, so a new
            // game pays 10 and the restarted save pays 20 again.
            Assert.Equal(20, OrderOf10);
            Game.Start();
            Assert.Equal(10, OrderOf10);
            Game.Start(save);
            Assert.Equal(20, OrderOf10);
        }
    }
}
