using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 游戏入口。它和框架的组件一起挂在启动对象上，Start 时取得各组件（GameEntry.Builtin / GameEntry.Custom），
    /// 然后开始游戏。
    /// </summary>
    public partial class GameEntry : MonoBehaviour
    {
        /// <summary>
        /// Name of the launcher object and of the splash object that UnloadSplash removes.
        /// </summary>
        public const string LauncherName = "GameFramework";
        public const string SplashName = "Splash";

        private void Start()
        {
            InitBuiltinComponents();
            InitCustomComponents();

            // The sound switches saved by SettingForm (SoundExtension.Mute) are put back.
            foreach (string group in new[] { "Music", "Sound", "UISound" })
            {
                Sound.GetSoundGroup(group).Mute = Setting.GetBool(string.Format(Constant.Setting.SoundGroupMuted, group), false);
            }

            // ==== The start of the game goes here (DESIGN.md, "Start"): open LoadingForm, load the data tables,
            // the dictionary and the main font, show the background entity, open GameForm, close LoadingForm. ====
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
        /// The launcher object as the scene holds it: the framework's components, the save game and this
        /// entry, which takes them in its Start (the first frame). UI groups use UGuiGroupHelper.
        /// </summary>
        public static GameObject CreateLauncher()
        {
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
