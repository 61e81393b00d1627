/*
 * Tests the venue switch form, unlocking the second venue for coins or by ad, and the background
 * and workstations each venue loads. It also checks that customers keep working after switching
 * back, that sound and language settings persist, and that a full save is restored. Backgrounds
 * lists the loaded GameBackground entities, so a test can see that exactly one venue's background
 * exists. SwitchTo opens the form and taps a venue row. Most state is written through
 * PersistentData and made visible by restarting with the same save.
 */
using System.Linq;
using GameFramework.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LorleVan.Tests
{
    public class VenueSettingSaveTests
    {
        private static string[] Backgrounds()
        {
            // A background left over from the previous venue would show up here as a second name.
            return GameEntry.Entity.GetAllLoadedEntities().Where(e => e.Logic is GameBackground).Select(e => e.name).ToArray();
        }

        private static void SwitchTo(int row)
        {
            Game.Tap("SwitchSceneButton");
            Engine.Run(0.5f);
            Game.Tap("ItemButton#" + row);
            Engine.Run(1f);
        }

        [Fact]
        public void VenueUnlocksForCoinsAtItsLevelAndSwitchingShowsItsOwnBackground()
        {
            Game.Start();
            PersistentData data = GameEntry.PersistentData;
            data.SetPlayerLevel(4);
            data.SetCoinCount(5000);
            Game.Tap("SwitchSceneButton");
            Engine.Run(0.5f);
            // Below DRScene.Level (5) no unlock is offered.
            Assert.False(Program.Tap("CoinUnlockCont/UnlockButton"));
            Assert.Contains(Game.Form<SwtichSceneForm>(UIFormId.SwitchScene).GetComponentsInChildren<Text>(), t => t.text == "Locked");
            Game.Tap("SwtichSceneForm/CloseButton");

            data.SetPlayerLevel(5);
            // 2999 is one coin short of the 3000 that the later unlock spends.
            data.SetCoinCount(2999);
            Game.Tap("SwitchSceneButton");
            Engine.Run(0.5f);
            Game.Tap("CoinUnlockCont/UnlockButton");
            Assert.True(data.GetLevelLockState(2, true));
            // A short balance spends nothing and the venue stays locked.
            Assert.Equal(2999, data.GetCoinCount());

            data.SetCoinCount(3000);
            AndroidActivity.Calls.Clear();
            Game.Tap("CoinUnlockCont/UnlockButton");
            Engine.Run(0.5f);
            Assert.False(data.GetLevelLockState(2, true));
            Assert.Equal(0, data.GetCoinCount());
            // The unlock event records the player level, the venue and the method.
            Assert.Contains(AndroidActivity.Calls, c => c.Contains("scene_unlock, {\"level\":5,\"scene\":2,\"method\":\"coin\"}"));

            Game.Tap("ItemButton#2");
            Engine.Run(1f);
            Assert.Equal(2, data.GetCurrentLevel());
            // Only the new venue's background stays loaded after the switch.
            Assert.Equal(new[] { "GameBackground_2" }, Backgrounds());
            Assert.NotNull(Game.Find<OutletGroup>("Workstation_201"));
            Assert.Null(Game.Form<SwtichSceneForm>(UIFormId.SwitchScene));

            SwitchTo(1);
            Assert.Equal(1, data.GetCurrentLevel());
            Assert.Equal(new[] { "GameBackground_1" }, Backgrounds());
        }

        [Fact]
        public void AdUnlocksAVenueAndOnlyAnUnlockedOtherVenueCanBeTapped()
        {
            Game.Start();
            GameEntry.PersistentData.SetPlayerLevel(5);
            Game.Tap("SwitchSceneButton");
            Engine.Run(0.5f);
            // Neither the current venue nor a locked one switches.
            Game.Tap("ItemButton#1");
            Game.Tap("ItemButton#2");
            Engine.Run(0.5f);
            Assert.Equal(1, GameEntry.PersistentData.GetCurrentLevel());
            Assert.NotNull(Game.Form<SwtichSceneForm>(UIFormId.SwitchScene));

            AndroidActivity.Calls.Clear();
            Game.Tap("AdUnlockCont/UnlockButton");
            Engine.Run(0.5f);
            Assert.False(GameEntry.PersistentData.GetLevelLockState(2, true));
            // An ad unlock spends no coins.
            Assert.Equal(0, GameEntry.PersistentData.GetCoinCount());
            Assert.Contains(AndroidActivity.Calls, c => c.Contains("\"method\":\"ad\""));
            Game.Tap("ItemButton#2");
            Engine.Run(1f);
            Assert.Equal(2, GameEntry.PersistentData.GetCurrentLevel());
        }

        [Fact]
        public void FirstVenueStillServesCustomersAfterSwitchingBack()
        {
            string save = Game.Start();
            GameEntry.PersistentData.SetLevelLockState(2, false);
            GameEntry.PersistentData.SetGuideStep(10);
            GameEntry.PersistentData.SetStorePrice(25, 1);
            Game.Start(save);
            SwitchTo(2);
            SwitchTo(1);
            Engine.Run(5f);
            Game.Tap("CustomerButton");
            Engine.Run(15f);
            // After going to the other venue and back, the tapped customer is still served and
            // pays 10 coins.
            Assert.Equal(10, GameEntry.PersistentData.GetCoinCount());

            // A customer still queuing when its venue goes is hidden with its sorting back at the start.
            Game.Tap("CustomerButton");
            Engine.Run(2f);
            SwitchTo(2);
            // Every renderer under every customer, inactive ones included, must have its
            // sortingOrder back at 0.
            Assert.All(Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Customer>(true)).SelectMany(c => c.GetComponentsInChildren<SpriteRenderer>(true)),
                r => Assert.Equal(0, r.sortingOrder));
        }

        [Fact]
        public void SoundSwitchesAndLanguageSurviveARestart()
        {
            string save = Game.Start();
            // A form opened once before the change is reused afterwards.
            Game.Tap("SwitchSceneButton");
            Game.Tap("SwtichSceneForm/CloseButton");
            Engine.Run(1f);
            Game.Tap("SettingButton");
            Game.Tap("SoundButton");
            Game.Tap("MusicButton");
            Game.Tap("MusicButton");
            Assert.True(GameEntry.Sound.IsMuted("Sound"));
            Assert.False(GameEntry.Sound.IsMuted("Music"));
            Game.Tap("LanguageButton");
            // The third language item is the one the restart later reports as ChineseTraditional.
            Game.Tap("Item_Language(Clone)#3");
            Engine.Run(1f);
            Assert.Equal("等級 1", Game.Find<Text>("GameForm/LevelText").text);
            Assert.Equal("設定", Game.Find<Text>("SettingForm/TitleText").text);
            // World-space TextMesh labels are relocalized too, not just UI Text.
            Assert.Equal("已停止", Game.Find<TextMesh>("Workstation_101/Conveyor/StatusText").text);
            Game.Tap("SettingForm/CloseButton");
            Engine.Run(1f);
            Game.Tap("SwitchSceneButton");
            // The switch form was opened before the language change, yet it shows the new
            // language.
            Assert.Equal("餐廳", Game.Find<Text>("SwtichSceneForm/Title").text);

            Game.Start(save);
            // Both the mute states and the language come back after the restart.
            Assert.True(GameEntry.Sound.IsMuted("Sound"));
            Assert.False(GameEntry.Sound.IsMuted("Music"));
            Assert.Equal(Language.ChineseTraditional, GameEntry.Localization.Language);
            Assert.Equal("等級 1", Game.Find<Text>("GameForm/LevelText").text);
        }

        [Fact]
        public void QuitAndStartAgainRestoresTheGame()
        {
            string save = Game.Start();
            PersistentData data = GameEntry.PersistentData;
            data.SetCoinCount(new BigInteger("123456789012"));
            data.SetDiamondCount(42);
            data.SetPlayerLevel(3);
            data.SetScore(77);
            data.SetBurgerLevel(201, 4);
            data.SetElevetorLevel(2, 2);
            data.SetResturantLevel(3, 2);
            data.SetStoreManagerStatus(true, 2);
            data.SetElevatorUnlocked(true, 2);
            data.SetNoAdFlag(true);
            data.SetLobbyFlag(true);
            data.SetLevelLockState(2, false);
            data.SetCurrentLevel(2);
            data.SetCurrentTaskId(TaskType.BurgerLevelTask, 7);
            data.SetGuideStep(10);

            Game.Start(save);
            // The restart replaces the PersistentData instance, so it is read again.
            data = GameEntry.PersistentData;
            // The 123456789012 coins show abbreviated to one decimal, as 123.4B.
            Assert.Equal("123.4B", Game.Find<Text>("GameForm/CoinText").text);
            Assert.Equal("42", Game.Find<Text>("GameForm/DiamondText").text);
            Assert.Equal("Level 3", Game.Find<Text>("GameForm/LevelText").text);
            Assert.Equal(77, data.GetScore());
            // The saved current venue 2 is the one whose background loads on start.
            Assert.Equal(new[] { "GameBackground_2" }, Backgrounds());
            Assert.Equal("Lv.4", Game.Find<Text>("Workstation_201/Conveyor/LevelButton/LevelText").text);
            Assert.Equal("Lv.3", Game.Find<Text>("Store/Canvas1/LevelupButton/LevelText").text);
            Assert.Equal(2, data.GetElevetorLevel(0));
            Assert.True(data.HasStoreManager(0) && data.ElevatorUnlocked(0) && data.NoAdFlag() && data.GetLobbyFlag());
            Assert.Equal(7, data.GetCurrentTaskId(TaskType.BurgerLevelTask));
            Assert.Equal(10, data.GetGuideStep());
        }
    }
}
