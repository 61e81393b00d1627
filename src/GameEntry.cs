using System;
using System.Collections;
using System.Linq;
using GameFramework;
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
            // What was bought in the shop before: the lobby manager and a running earning boost.
            UpdateLobbyFactor();
            StartCoroutine(EarningBoost());

            ShowBackground();
            yield return null;

            UI.OpenUIForm(UIFormId.GameForm);
            UI.CloseUIForm(UI.GetUIForm(UIExtension.GetUIFormAssetName(UIFormId.LoadingForm)));
            Background.StartGame();
        }

        /// <summary>
        /// Shows the background of the current venue, with its workstations, elevator and store.
        /// </summary>
        private static void ShowBackground()
        {
            DRScene scene = DataTable.GetDataTable<DRScene>().GetDataRow(PersistentData.GetCurrentLevel());
            Entity.ShowEntity(typeof(GameBackground), "Background",
                new GameBackgroundData(Entity.GenerateSerialId(), scene.BackgroundId, BurgerUtility.BurgerConveyorSpeed()));
        }

        /// <summary>
        /// The shown background of the current venue.
        /// </summary>
        private static GameBackground Background
        {
            get
            {
                return Entity.GetAllLoadedEntities().Select(e => e.Logic).OfType<GameBackground>().First();
            }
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
                    // The forms that animate income (ShopForm, the status forms) hear of the coins.
                    BurgerOutEvent burgerOut = ReferencePool.Acquire<BurgerOutEvent>();
                    burgerOut.AddedCoin = (BigInteger)ce.ExtraData;
                    Event.Fire(this, burgerOut);
                    break;
                case CommonEventType.GameFormShown:
                case CommonEventType.CoinsSpent:
                case CommonEventType.GotOfflineBonus:
                case CommonEventType.TaskFormClosing:
                    gameForm?.UpdateScoreCoinsUI();
                    break;
                case CommonEventType.GotLevelBonus:
                    gameForm?.UpdateScoreCoinsUI();
                    // A taken level-up reward asks for a rating until the player has rated.
                    if (!PersistentData.GetReviewFlag())
                    {
                        UI.OpenUIForm(UIFormId.ReviewForm);
                    }
                    break;
                case CommonEventType.SwitchScene:
                    // The venue left stays unlocked (a fresh save never stored the first one as such).
                    PersistentData.SetLevelLockState(PersistentData.GetCurrentLevel(), false);
                    Entity.HideEntity(Background.Id);
                    PersistentData.SetCurrentLevel((int)ce.ExtraData);
                    ShowBackground();
                    break;
                case CommonEventType.ChangeLanguage:
                    gameForm?.ChangeLanguage();
                    Background.ChangeLanguage();
                    break;
                case CommonEventType.PlayerLevelUpgrade:
                    UI.OpenUIForm(UIFormId.LevelUpForm);
                    Background.ShowInterstitialAd(true, 0);
                    break;
                case CommonEventType.DiamondChanged:
                    gameForm?.UpdateDiamondText();
                    break;
                case CommonEventType.LobbyManagerBought:
                    UpdateLobbyFactor();
                    break;
                case CommonEventType.TmpEarningBought:
                    StartCoroutine(EarningBoost());
                    break;
            }
        }

        /// <summary>
        /// The lobby manager bought in the shop multiplies the coins an order pays.
        /// </summary>
        private void UpdateLobbyFactor()
        {
            BurgerUtility.LobbyFactor = PersistentData.GetLobbyFlag()
                ? int.Parse(DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Shop_Manager_Lobby_Multiple").Value) : 1;
        }

        /// <summary>
        /// While the earning boost bought in the shop runs, an order pays its multiple of coins; once its time is over, 1 again.
        /// </summary>
        private IEnumerator EarningBoost()
        {
            for (ObjectPair earningData = PersistentData.GetEarningData(); earningData != null; earningData = PersistentData.GetEarningData())
            {
                DREarning dr = DataTable.GetDataTable<DREarning>().GetDataRow((int)earningData.First);
                if ((DateTime.Now - (DateTime)earningData.Second).TotalMinutes > dr.Time)
                {
                    break;
                }
                BurgerUtility.CoinTimes = dr.Multiple;
                yield return new WaitForSeconds(1f);
            }
            BurgerUtility.CoinTimes = 1;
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
