/*
 * Drives player level-ups. GameForm shows its level button once the score reaches the level's
 * target; a tap raises the level, resets the score and opens LevelUpForm, whose close and ad
 * buttons pay the coin reward. Some level-ups also request an interstitial ad through
 * AndroidActivity. The targets used here are 30, 80, 150 and 300 for levels 1 to 4.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LorleVan.Tests
{
    public class PlayerLevelTests
    {
        /// <summary>Raises the score to the next level's target and taps the level-up button GameForm then shows.</summary>
        private static void LevelUp(int target)
        {
            GameEntry.PersistentData.SetScore(target);
            // UpdateScoreCoinsUI makes GameForm read the new score, and the half second lets the
            // level button appear before it is tapped.
            Game.Form<GameForm>(UIFormId.GameForm).UpdateScoreCoinsUI();
            Engine.Run(0.5f);
            Game.Tap("GameForm/LevelButton");
            Engine.Run(2f);
        }

        private static string Text(string path) { return Game.Find<Text>(path).text; }

        [Fact]
        public void ReachingTheTargetLevelsUpAndTheRewardFormPaysItsReward()
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetScore(29);
            Game.Form<GameForm>(UIFormId.GameForm).UpdateScoreCoinsUI();
            // A score of 29, one below the target of 30, keeps the button hidden.
            Assert.False(Game.Find<Button>("LevelButtonCont/LevelButton").gameObject.activeInHierarchy);

            // A score saved at the target shows the level-up button as GameForm opens.
            GameEntry.PersistentData.SetScore(30);
            // The restart opens GameForm with the score already at 30.
            Game.Start(save);
            Game.Tap("GameForm/LevelButton");
            Engine.Run(2f);
            Assert.Equal(2, GameEntry.PersistentData.GetPlayerLevel());
            // Levelling up from 1 resets the score to 0, and the reward shown is 50.
            Assert.Equal(0, GameEntry.PersistentData.GetScore());
            Assert.Equal("Level 1", Text("Panel_Frame/OldLevel"));
            Assert.Equal("Level 2", Text("Panel_Frame/NewLevel"));
            Assert.Equal("50", Text("LevelUpForm/RewardText"));
            // A second tap during the exit animation pays nothing more.
            Game.Tap("LevelUpForm/CloseButton");
            Game.Tap("LevelUpForm/CloseButton");
            Engine.Run(1f);
            // The coins are 50, not 100, so the reward was paid once; the form has closed after
            // one second.
            Assert.Equal(50, GameEntry.PersistentData.GetCoinCount());
            Assert.Null(Game.Form<LevelUpForm>(UIFormId.LevelUpForm));
        }

        [Fact]
        public void AdButtonPaysTheRewardTimesAdvertisementLevelUp()
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetPlayerLevel(2);
            Game.Start(save);
            LevelUp(80);
            Game.Tap("LevelUpForm/AdButton");
            Engine.Run(2f);
            // Levelling up from 2, the ad button pays 300 coins.
            Assert.Equal(300, GameEntry.PersistentData.GetCoinCount());
        }

        [Fact]
        public void LevelUpInterstitialIsShownAboveAdvertisementLevelWithoutTheNoAdFlag()
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetPlayerLevel(3);
            Game.Start(save);
            // The calls are cleared before each level-up so that only that level-up's calls are
            // checked.
            AndroidActivity.Calls.Clear();
            LevelUp(150);
            Assert.Contains(AndroidActivity.Calls, c => c.Contains("ShowInterstitialAD"));

            // Each case sets the level on the same save and restarts it. Levelling up from 3
            // requests an interstitial, while levelling up from 2 does not.
            GameEntry.PersistentData.SetPlayerLevel(2);
            Game.Start(save);
            AndroidActivity.Calls.Clear();
            LevelUp(80);
            Assert.DoesNotContain(AndroidActivity.Calls, c => c.Contains("ShowInterstitialAD"));

            GameEntry.PersistentData.SetPlayerLevel(4);
            // Levelling up from 4 would request one, but the no-ad flag suppresses it.
            GameEntry.PersistentData.SetNoAdFlag(true);
            Game.Start(save);
            AndroidActivity.Calls.Clear();
            LevelUp(300);
            Assert.DoesNotContain(AndroidActivity.Calls, c => c.Contains("ShowInterstitialAD"));
        }
    }
}
