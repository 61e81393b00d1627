/*
 * Checks the first screen after Game.Start: the loading form is gone, and GameForm is open over a
 * GameBackground entity with level 1 shown. It also checks that each menu button opens its form,
 * found by the asset name UIExtension gives for the form's id.
 */
using UnityEngine.UI;
using Xunit;

namespace LorleVan.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensGameFormOverTheVenueBackground()
        {
            Game.Start();
            GameForm form = Game.Form<GameForm>(UIFormId.GameForm);
            Assert.NotNull(form);
            Assert.Null(Game.Form<LoadingForm>(UIFormId.LoadingForm));
            Assert.Contains(GameEntry.Entity.GetAllLoadedEntities(), e => e.Logic is GameBackground);
            Assert.Contains(form.GetComponentsInChildren<Text>(), t => t.text == "Level 1");
        }

        [Fact]
        public void MenuButtonsOpenTheirForms()
        {
            Game.Start();
            // The forms are tapped open one after another without closing the earlier ones.
            foreach ((string button, UIFormId id) in new[] { ("ShopButton", UIFormId.ShopForm), ("TaskButton", UIFormId.TaskForm),
                ("SettingButton", UIFormId.SettingForm), ("SwitchSceneButton", UIFormId.SwitchScene) })
            {
                Game.Tap("GameForm/" + button);
                Assert.NotNull(GameEntry.UI.GetUIForm(UIExtension.GetUIFormAssetName(id)));
            }
        }
    }
}
