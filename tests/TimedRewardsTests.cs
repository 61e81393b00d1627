/*
 * Tests the game's timed rewards end to end. Each test starts a game, taps UI paths and advances
 * the engine, then checks the saved data and the labels on screen. It covers the x2 ad-earnings
 * boost and its countdown, the bonus pickup, offline earnings after the app returns from the
 * background, the task list, the rating prompt after a level-up, and the back key. Private helpers
 * read a label, click a button inside a task row, back-date the boost's saved grant time, and
 * drive a whole level-up. A test restarts from its own save only when it passes the folder from
 * Game.Start back in.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace LorleVan.Tests
{
    public class TimedRewardsTests
    {
        /// <summary>
        /// Save reads GameEntry.PersistentData on every access, so after a restart it returns the
        /// current instance rather than a stale one.
        /// </summary>
        private static PersistentData Save => GameEntry.PersistentData;

        /// <summary>
        /// A wrong path makes Find return null and the chained call throw, so a bad path fails the
        /// test instead of yielding an empty label.
        /// </summary>
        private static string Label(UGuiForm form, string path) => form.transform.Find(path).GetComponent<Text>().text;

        /// <summary>
        /// Targets a button under one row rather than by a full path, so a test can pick one of
        /// several task rows with identical child names.
        /// </summary>
        private static void Click(Transform row, string path)
        {
            ((IPointerClickHandler)row.Find(path).GetComponent<Button>()).OnPointerClick(new PointerEventData(EventSystem.current));
            // The one-second run lets the row refresh its progress and button before the caller
            // asserts.
            Engine.Run(1f);
        }

        /// <summary>Moves the saved grant time of the x2 boost back.</summary>
        private static void BoostGrantedAgo(int seconds)
        {
            // The grant time is saved as local DateTime ticks in a string. Passing 7200, for
            // example, makes the boost look two hours old.
            GameEntry.Setting.SetString("AdEarningTime", DateTime.Now.AddSeconds(-seconds).Ticks.ToString());
            // Flushing the setting lets a following restart read the back-dated time.
            GameEntry.Setting.Save();
        }

        [Fact]
        public void AdEarningDoublesOrdersUpToItsCapAndEndsAtZero()
        {
            // The folder is kept so the later restart resumes this same save.
            string folder = Game.Start();
            Game.Tap("GameForm/AdEarningCont/AdEarningButton");
            Game.Tap("AdEarningForm/AdButton");
            Engine.Run(0.2f);
            GameForm form = Game.Form<GameForm>(UIFormId.GameForm);
            // A single ad grants 14400 seconds of boost.
            Assert.Equal(14400, (int)Save.GetAdEarning().First);
            Assert.True(form.transform.Find("ImgEarningCont").gameObject.activeSelf);
            Assert.Equal("x2", Label(form, "ImgEarningCont/EarningFacText"));
            // While the boost runs, an order worth 10 pays 20.
            Assert.Equal(new BigInteger(20), BurgerUtility.BurgerCoin(10, false));

            Game.Tap("AdEarningForm/AdButton");
            Engine.Run(0.2f);
            Game.Tap("AdEarningForm/AdButton");
            Engine.Run(0.2f);
            // Two more ads would add up to 43200, but the total stops at the 28800 cap.
            Assert.Equal(28800, (int)Save.GetAdEarning().First);

            // The countdown follows the clock: with two seconds left at a restart, it ends two seconds later.
            BoostGrantedAgo(28798);
            Game.Start(folder);
            // A real wait is used because the remaining time is measured against the wall clock,
            // so DateTime.Now itself must pass the end.
            Thread.Sleep(2000);
            Engine.Run(2f);
            form = Game.Form<GameForm>(UIFormId.GameForm);
            Assert.Equal("0:0:0", Label(form, "ImgEarningCont/EarningText"));
            // Once the boost has ended, the same order pays its plain value of 10.
            Assert.Equal(new BigInteger(10), BurgerUtility.BurgerCoin(10, false));
        }

        [Fact]
        public void BonusPickupCreditsItsCoinsOrTheAdMultipleAndComesBack()
        {
            Game.Start();
            // Thirty seconds of game time lets the bonus pickup appear on the game form.
            Engine.Run(30f);
            Game.Tap("GameForm/B_Reward(Clone)/BonusButton");
            // A second tap during the exit animation pays nothing more.
            Game.Tap("BonusForm/CloseButton");
            Game.Tap("BonusForm/CloseButton");
            Engine.Run(1f);
            // Closing pays the pickup's 20 coins exactly once.
            Assert.Equal(new BigInteger(20), Save.GetCoinCount());

            // Forty more seconds brings the pickup back for a second round.
            Engine.Run(40f);
            Game.Tap("GameForm/B_Reward(Clone)/BonusButton");
            Game.Tap("BonusForm/AdButton");
            Engine.Run(1f);
            // The ad button pays three times the pickup's 20. That adds 60 coins for a total of
            // 80, which the coin label also shows.
            Assert.Equal(new BigInteger(20 + 20 * 3), Save.GetCoinCount());
            Assert.Equal("80", Label(Game.Form<GameForm>(UIFormId.GameForm), "CoinText"));
        }

        [Fact]
        public void OfflineEarningsOpenAfterAMinuteAndCreditTheCoinsOrTheAdMultiple()
        {
            Game.Start();
            // Sixty seconds away is too short to open the offline earnings form.
            AndroidActivity.Background(60);
            Engine.Run(0.2f);
            Assert.Null(Game.Form<OfflineForm>(UIFormId.OfflineEarning));

            AndroidActivity.Background(3600);
            Engine.Run(0.2f);
            Game.Tap("OfflineForm/CloseButton");
            Game.Tap("OfflineForm/CloseButton");
            Engine.Run(1f);
            // An hour away at 360 coins per 7200 seconds pays 3600 * 360 / 7200 = 180.
            Assert.Equal(new BigInteger(3600 * 360 / 7200), Save.GetCoinCount());
            Assert.Equal("180", Label(Game.Form<GameForm>(UIFormId.GameForm), "CoinText"));

            // Longer than Offline_Reward (120 min) pays as much as 120 min.
            AndroidActivity.Background(100000);
            Engine.Run(0.2f);
            Game.Tap("OfflineForm/AdButton");
            Engine.Run(1f);
            // The 100000 seconds are capped at 7200, which pays 360. The ad triples that to 1080,
            // on top of the earlier 180.
            Assert.Equal(new BigInteger(180 + 360 * 3), Save.GetCoinCount());
            // Taking the ad reward also closes the offline form.
            Assert.Null(Game.Form<OfflineForm>(UIFormId.OfflineEarning));
        }

        [Fact]
        public void OfflineEarningsAreDoubledOnlyWhenTheBoostRanWhenTheAppLeft()
        {
            Game.Start();
            Save.SetAdEarning(3600, 28800);
            // Thirty minutes pays 1800 * 360 / 7200 = 90, doubled to 180 while the boost is
            // running.
            Assert.Equal(new BigInteger(1800 * 360 / 7200 * 2), BurgerUtility.GetDeactiveRewardCoinCount(1800));
            // A 3600-second boost granted 7200 seconds ago ran out before the app left, so the
            // same 1800 seconds pays only 90.
            BoostGrantedAgo(7200);
            Assert.Equal(new BigInteger(1800 * 360 / 7200), BurgerUtility.GetDeactiveRewardCoinCount(1800));
        }

        [Fact]
        public void TasksShowProgressPayReachedOnesAndMoveOnInOrder()
        {
            Game.Start();
            Save.SetPlayerLevel(8);
            Save.SetElevetorLevel(1, 3);
            Game.Tap("GameForm/TaskButton");
            Engine.Run(0.5f);
            TaskForm form = Game.Form<TaskForm>(UIFormId.TaskForm);
            // Returns the one row whose type label matches, or null once that row has been
            // removed. Two rows with the same type would throw.
            Transform Row(string type) => form.GetComponentsInChildren<TaskListItem>().Select(r => r.transform)
                .SingleOrDefault(r => r.Find("ImgType/Text").GetComponent<Text>().text == type);
            string Progress(string type) => Row(type).Find("Slider/Text").GetComponent<Text>().text;
            bool Claimable(string type) => Row(type).Find("Panel_Button/BtnGet").GetComponent<Button>().interactable;

            // One row is shown per task type, four in all.
            Assert.Equal(4, form.GetComponentsInChildren<TaskListItem>().Length);
            Assert.Equal("Upgrade Classic Burger to Lv.3", Row("Burger").Find("TextDesc").GetComponent<Text>().text);
            Assert.False(Claimable("Burger"));
            Assert.False(Claimable("Special"));

            // The elevator task (201) counts the elevator level, the next one (202) the restaurant level.
            Assert.Equal("3/3", Progress("Upgrade"));
            // Claiming pays 100 coins and moves on to the restaurant-level task, whose progress
            // starts at 1 of 3.
            Click(Row("Upgrade"), "Panel_Button/BtnGet");
            Assert.Equal(new BigInteger(100), Save.GetCoinCount());
            Assert.Equal("1/3", Progress("Upgrade"));
            Assert.False(Claimable("Upgrade"));

            // The player tasks 101..104 pay 50 coins, 5 gems, 300 coins, 20 gems in turn, then their row goes.
            foreach (string target in new[] { "3/3", "5/5", "8/8" })
            {
                Click(Row("Level"), "Panel_Button/BtnGet");
                Assert.Equal(target, Progress("Level"));
            }
            // The fourth claim leaves no next player task, so its row disappears and the saved id
            // becomes -1.
            Click(Row("Level"), "Panel_Button/BtnGet");
            Assert.Null(Row("Level"));
            Assert.Equal(new BigInteger(100 + 50 + 300), Save.GetCoinCount());
            // The two gem rewards add up to 5 + 20 = 25.
            Assert.Equal(25, Save.GetDiamondCount());
            Assert.Equal(-1, Save.GetCurrentTaskId(TaskType.PlayerLevelTask));

            Game.Tap("TaskForm/CloseButton");
            Engine.Run(1f);
            Assert.Equal("450", Label(Game.Form<GameForm>(UIFormId.GameForm), "CoinText"));
            // Marking every remaining type as done with -1 leaves the list with nothing to build.
            foreach (TaskType type in new[] { TaskType.FunctionLevelTask, TaskType.BurgerLevelTask, TaskType.SpecialTask })
            {
                Save.SetCurrentTaskId(type, -1);
            }
            Game.Tap("GameForm/TaskButton");
            Engine.Run(0.5f);
            Assert.Empty(form.GetComponentsInChildren<TaskListItem>());
            Assert.True(form.transform.Find("TextCompleted").gameObject.activeSelf);
        }

        /// <summary>
        /// Sets the score to the next level's target from DRPlayerLevel and refreshes the game form
        /// so the level button is live. It then taps through the level-up form; the waits cover its
        /// animations.
        /// </summary>
        private static void LevelUp()
        {
            int next = Save.GetPlayerLevel() + 1;
            Save.SetScore(GameEntry.DataTable.GetDataTable<DRPlayerLevel>().GetDataRow(next).Target);
            Game.Form<GameForm>(UIFormId.GameForm).UpdateScoreCoinsUI();
            Engine.Run(0.5f);
            Game.Tap("GameForm/LevelButtonCont/LevelButton");
            Engine.Run(1.5f);
            Game.Tap("LevelUpForm/Panel_Button/CloseButton");
            Engine.Run(1f);
        }

        [Fact]
        public void RatingAsksAfterALevelUpRewardUntilAStarIsSubmitted()
        {
            Game.Start();
            LevelUp();
            ReviewForm review = Game.Form<ReviewForm>(UIFormId.ReviewForm);
            Assert.NotNull(review);
            // Submit stays disabled until a star is chosen.
            Assert.False(review.transform.Find("SubmitButton").GetComponent<Button>().interactable);
            Game.Tap("ReviewForm/CloseButton");
            Engine.Run(1f);
            Assert.Null(Game.Form<ReviewForm>(UIFormId.ReviewForm));
            // Closing without submitting leaves the flag false, so the next level-up asks again.
            Assert.False(Save.GetReviewFlag());

            LevelUp();
            Game.Tap("ReviewForm/ButtonStar3");
            // Choosing three stars lights the third star but not the fourth.
            Assert.True(review.transform.Find("ButtonStar3/Image").gameObject.activeSelf);
            Assert.False(review.transform.Find("ButtonStar4/Image").gameObject.activeSelf);
            Game.Tap("ReviewForm/SubmitButton");
            Engine.Run(1f);
            // The chosen star count is passed to the Android side.
            Assert.Contains("[android] SubmitScore(3)", AndroidActivity.Calls);
            Assert.True(Save.GetReviewFlag());
            Assert.Null(Game.Form<ReviewForm>(UIFormId.ReviewForm));

            LevelUp();
            // Once a rating has been submitted, the level-up to 4 brings no prompt.
            Assert.Equal(4, Save.GetPlayerLevel());
            Assert.Null(Game.Form<ReviewForm>(UIFormId.ReviewForm));
        }

        [Fact]
        public void BackKeyReachesTheTopForm()
        {
            // The shop's own back key is in ShopTests.
            Game.Start();
            Game.Tap("GameForm/SwitchSceneButton");
            // BackKey returns true when an open form handled the key. The step lets the close take
            // effect.
            Assert.True(UGuiForm.BackKey());
            Engine.Step();
            Assert.Null(GameEntry.UI.GetUIForm(UIExtension.GetUIFormAssetName(UIFormId.SwitchScene)));
            // With only the game form left, the back key does not close it.
            UGuiForm.BackKey();
            Engine.Step();
            Assert.NotNull(Game.Form<GameForm>(UIFormId.GameForm));
        }
    }
}
