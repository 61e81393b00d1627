/*
 * Makes the framework's components reachable from anywhere as static properties of GameEntry.
 * InitBuiltinComponents fills them all from components on the same GameObject as this GameEntry.
 * Before it runs every property is null, and a component missing from that object stays null,
 * since GetComponent finds nothing.
 */
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 游戏入口：框架组件。
    /// </summary>
    public partial class GameEntry
    {
        /// <summary>
        /// The setters are private, so only GameEntry assigns these; as statics they are shared by
        /// every caller, and another GameEntry running the init would replace them.
        /// </summary>
        public static BaseComponent Base { get; private set; }

        public static ConfigComponent Config { get; private set; }

        public static DataTableComponent DataTable { get; private set; }

        public static EntityComponent Entity { get; private set; }

        public static EventComponent Event { get; private set; }

        public static LocalizationComponent Localization { get; private set; }

        public static ResourceComponent Resource { get; private set; }

        public static SettingComponent Setting { get; private set; }

        public static SoundComponent Sound { get; private set; }

        public static UIComponent UI { get; private set; }

        /// <summary>
        /// Takes the framework's components from the launcher object.
        /// </summary>
        private void InitBuiltinComponents()
        {
            Base = GetComponent<BaseComponent>();
            Config = GetComponent<ConfigComponent>();
            DataTable = GetComponent<DataTableComponent>();
            Entity = GetComponent<EntityComponent>();
            Event = GetComponent<EventComponent>();
            Localization = GetComponent<LocalizationComponent>();
            Resource = GetComponent<ResourceComponent>();
            Setting = GetComponent<SettingComponent>();
            Sound = GetComponent<SoundComponent>();
            UI = GetComponent<UIComponent>();
        }
    }
}
