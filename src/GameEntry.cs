using System;
using System.Collections;
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.Resource;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 游戏入口。它和框架的组件一起挂在启动对象上，Start 时取得各组件（GameEntry.Builtin / GameEntry.Custom），
    /// 然后开始游戏：加载界面、数据表、字典和字体，显示当前场景的背景，打开主界面。
    /// </summary>
    public partial class GameEntry : MonoBehaviour
    {
        /// <summary>
        /// Name of the launcher object and of the splash object that UnloadSplash removes.
        /// </summary>
        public const string LauncherName = "GameFramework";
        public const string SplashName = "Splash";

        private IEnumerator Start()
        {
            InitBuiltinComponents();
            InitCustomComponents();

            // The sound switches saved by SettingForm (SoundExtension.Mute) are put back.
            foreach (string group in new[] { "Music", "Sound", "UISound" })
            {
                Sound.GetSoundGroup(group).Mute = Setting.GetBool(string.Format(Constant.Setting.SoundGroupMuted, group), false);
            }

            Localization.Language = (Language)Enum.Parse(typeof(Language), Setting.GetString(Constant.Setting.Language, Language.English.ToString()));
            UI.OpenUIForm(UIFormId.LoadingForm);
            yield return null;

            foreach (string dataTableName in DataTableExtension.DataTableNames)
            {
                DataTable.LoadDataTable(dataTableName);
            }
            Localization.LoadDictionary("Default");
            Resource.LoadAsset(AssetUtility.GetFontAsset("MainFont"), typeof(Font), new LoadAssetCallbacks(
                (assetName, asset, duration, userData) => LocalizeFormatHelper.SetMainFont((Font)asset)));
            Event.Subscribe(CommonEvent.EventId, OnCommonEvent);

            // The background of the current venue, with its workstations, elevator and store.
            DRScene scene = DataTable.GetDataTable<DRScene>().GetDataRow(PersistentData.GetCurrentLevel());
            int backgroundId = Entity.GenerateSerialId();
            Entity.ShowEntity(typeof(GameBackground), "Background",
                new GameBackgroundData(backgroundId, scene.BackgroundId, BurgerUtility.BurgerConveyorSpeed()));
            yield return null;

            UI.OpenUIForm(UIFormId.GameForm);
            UI.CloseUIForm(UI.GetUIForm(UIExtension.GetUIFormAssetName(UIFormId.LoadingForm)));
            ((GameBackground)Entity.GetEntity(backgroundId).Logic).StartGame();
        }

        /// <summary>
        /// What the game's common events change beyond their senders: the score and the HUD's counters.
        /// </summary>
        private void OnCommonEvent(object sender, GameEventArgs e)
        {
            CommonEvent ce = (CommonEvent)e;
            GameForm gameForm = UI.GetUIForm(UIExtension.GetUIFormAssetName(UIFormId.GameForm))?.Logic as GameForm;
            switch (ce.EventType)
            {
                case CommonEventType.CustomerGotPrice:
                    // The coins an order earned also count as score.
                    PersistentData.SetScore(PersistentData.GetScore() + (BigInteger)ce.ExtraData);
                    gameForm?.UpdateScoreCoinsUI();
                    break;
                case CommonEventType.CoinsSpent:
                case CommonEventType.GotLevelBonus:
                case CommonEventType.GotOfflineBonus:
                    gameForm?.UpdateScoreCoinsUI();
                    break;
                case CommonEventType.DiamondChanged:
                    gameForm?.UpdateDiamondText();
                    break;
            }
        }

        /// <summary>
        /// Removes the splash (the scene object named "Splash", if any) once the HUD is open.
        /// </summary>
        public static void UnloadSplash()
        {
            GameObject splash = GameObject.Find(SplashName);
            if (splash != null)
            {
                Destroy(splash);
            }
        }

        /// <summary>
        /// The launcher scene: the main and the UI camera, and the launcher object with the framework's
        /// components, the save game and this entry, which takes them in its Start (the first frame). UI groups
        /// use UGuiGroupHelper.
        /// </summary>
        public static GameObject CreateLauncher()
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            new GameObject("UI Camera").AddComponent<Camera>();
            GameObject launcher = new GameObject(LauncherName);
            launcher.AddComponent<BaseComponent>();
            launcher.AddComponent<SettingComponent>();
            launcher.AddComponent<ConfigComponent>();
            launcher.AddComponent<DataTableComponent>();
            launcher.AddComponent<ResourceComponent>();
            launcher.AddComponent<LocalizationComponent>();
            launcher.AddComponent<SoundComponent>();
            launcher.AddComponent<EventComponent>();
            launcher.AddComponent<UIComponent>().UIGroupHelperTypeName = typeof(UGuiGroupHelper).FullName;
            launcher.AddComponent<EntityComponent>();
            launcher.AddComponent<PersistentData>();
            launcher.AddComponent<GameEntry>();
            return launcher;
        }
    }
}
