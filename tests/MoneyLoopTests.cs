/*
 * Plays the money loop end to end through the test harness: a workstation tap makes burgers into
 * its box, the elevator carries boxed value to the store, customers pay orders as coins and score,
 * and a locked workstation is bought open. Most tests start a new game, change PersistentData, and
 * then restart from the returned save, so the restarted scene is built from the changed values.
 * Engine.Run advances game time so that cooking, elevator trips and customer cooldowns can finish
 * before the asserts. BurgerCoin is also checked directly against its static multipliers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace LorleVan.Tests
{
    public class MoneyLoopTests
    {
        /// <summary>
        /// Workstations are found by burger type, 101 for the first and 102 for the second, each
        /// through its BurgerBox child.
        /// </summary>
        private static BurgerBox Box(int burgerType) { return Game.Find<BurgerBox>("Workstation_" + burgerType + "/BurgerBox"); }

        /// <summary>
        /// Adds one burger at a time until the box holds at least total, so the loop can overshoot
        /// when the burgers' values do not sum to the target exactly.
        /// </summary>
        private static void Fill(BurgerBox box, int total)
        {
            while (box.TotalPrice < total) box.ShowBurger(false);
        }

        [Fact]
        public void WorkstationTapMakesABurgerIntoItsBoxAndShowsTheElevator()
        {
            Game.Start();
            Assert.False(Game.Find<Elevator>("Elevator").gameObject.activeSelf);
            Game.Tap("Workstation_101/WorkButton");
            Engine.Run(6f);
            // After six seconds the box may hold either 2 or 4; both are accepted.
            Assert.Contains(Box(101).TotalPrice, new BigInteger[] { 2, 4 });
            // The first burger also moves the guide to step 1 and makes the elevator appear.
            Assert.Equal(1, GameEntry.PersistentData.GetGuideStep());
            Assert.True(Game.Find<Elevator>("Elevator").gameObject.activeSelf);
        }

        [Fact]
        public void ElevatorCollectsBottomBoxFirstUpToItsCapacity()
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetGuideStep(1);
            GameEntry.PersistentData.SetBurgerLevel(102, 1);
            Game.Start(save);
            Fill(Box(101), 30);
            Fill(Box(102), 28);
            Game.Tap("Elevator/ManualButton");
            Engine.Run(15f);
            // Capacity 40 at elevator level 1: all 30 of the bottom box, 10 of the next.
            Assert.Equal(0, Box(101).TotalPrice);
            Assert.Equal(18, Box(102).TotalPrice);
            // All 40 carried land in the store value at index 0, while box 102 keeps 28 - 10 = 18.
            Assert.Equal(40, GameEntry.PersistentData.GetStorePrice(0));
        }

        [Fact]
        public void CustomerPaysTheOrderValueAsCoinsAndScore()
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetGuideStep(2);
            GameEntry.PersistentData.SetStorePrice(25, 0);
            Game.Start(save);
            // No customer is waiting before the first cooldown ends: a tap brings nobody.
            Game.Tap("CustomerButton");
            Engine.Run(1f);
            Assert.DoesNotContain(GameEntry.Entity.GetAllLoadedEntities(), e => e.Logic is Customer);
            // Six seconds in, the first cooldown is over, so the next tap brings a customer, and
            // ShopButton opens the shop while the order is served.
            Engine.Run(5f);
            Game.Tap("CustomerButton");
            Game.Tap("ShopButton");
            Engine.Run(15f);
            // The order value of player level 1 is 10.
            Assert.Equal(10, GameEntry.PersistentData.GetCoinCount());
            Assert.Equal(10, GameEntry.PersistentData.GetScore());
            Assert.Equal("10", Game.Find<UnityEngine.UI.Text>("GameForm/CoinText").text);
            // The shop, open meanwhile, counts the income up too (BurgerOutEvent).
            Assert.Equal("10", Game.Find<UnityEngine.UI.Text>("ShopForm/CoinText").text);
        }

        [Fact]
        public void CustomersJoinTheShortestQueueOfTheWorkingWaiters()
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetGuideStep(10);
            GameEntry.PersistentData.SetResturantLevel(6, 0);
            Game.Start(save);
            // Fifteen seconds pass so that the customer cooldown is over before the three taps.
            Engine.Run(15f);
            Game.Tap("CustomerButton");
            Game.Tap("CustomerButton");
            Game.Tap("CustomerButton");
            Engine.Run(1f);
            int[] queues = GameEntry.Entity.GetAllLoadedEntities().Select(e => e.Logic).OfType<Customer>().Select(c => c.WaiterIndex).ToArray();
            // With two working waiters, each customer joins the shorter queue and a tie goes to
            // waiter 0. The first customer goes to 0 (queues 0-0), the second to 1 (1-0), and the
            // third to 0 (1-1). The array keeps the order in which GetAllLoadedEntities lists the
            // customers.
            Assert.Equal(new[] { 0, 1, 0 }, queues);
        }

        [Fact]
        public void OrderCoinsFollowTheMultipliersAndTheGoldenFactor()
        {
            Game.Start();
            try
            {
                // With every multiplier at 1, a plain order of 10 pays 10 and a golden one pays
                // twice that.
                Assert.Equal(10, BurgerUtility.BurgerCoin(10, false));
                Assert.Equal(20, BurgerUtility.BurgerCoin(10, true));
                BurgerUtility.CoinTimes = 2;
                BurgerUtility.LobbyFactor = 3;
                BurgerUtility.AdEarning = 2;
                // 2 x 3 x 2 = 12, and 12 x 10 = 120, so the three multipliers are applied together
                // by multiplication.
                Assert.Equal(120, BurgerUtility.BurgerCoin(10, false));
            }
            finally
            {
                // The multipliers are static, so they are put back to 1 even when an assert fails;
                // otherwise they would carry into later tests.
                BurgerUtility.CoinTimes = BurgerUtility.LobbyFactor = BurgerUtility.AdEarning = 1;
            }
        }

        [Fact]
        public void LockedWorkstationUnlocksFromItsLevelForItsCost()
        {
            string save = Game.Start();
            // At player level 1 the unlock button of workstation 102 is hidden.
            Assert.False(Game.Find<UnityEngine.UI.Button>("Workstation_102/LockObject/UnlockButton").gameObject.activeSelf);
            GameEntry.PersistentData.SetPlayerLevel(2);
            GameEntry.PersistentData.SetCoinCount(49);
            Game.Start(save);
            Game.Tap("Workstation_102/LockObject/UnlockButton");
            // 49 coins are one short of the cost of 50, so the tap leaves the workstation locked
            // and the coins untouched.
            Assert.True(GameEntry.PersistentData.BurgerLocked(102));
            Assert.Equal(49, GameEntry.PersistentData.GetCoinCount());

            GameEntry.PersistentData.SetCoinCount(50);
            Game.Tap("Workstation_102/LockObject/UnlockButton");
            Assert.False(GameEntry.PersistentData.BurgerLocked(102));
            // At 50 coins the unlock spends everything, hides the lock object and lets the
            // workstation cook.
            Assert.Equal(0, GameEntry.PersistentData.GetCoinCount());
            Assert.False(Game.Find<Transform>("Workstation_102/LockObject").gameObject.activeSelf);
            Game.Tap("Workstation_102/WorkButton");
            Engine.Run(8f);
            Assert.True(Box(102).TotalPrice > 0);
        }
    }
}
