/*
 * Builds project-relative asset paths under Assets/Game/ for the resource loader. Each method
 * joins a folder prefix, the asset name and a fixed file extension. Only GetDictionaryAsset
 * depends on runtime state: it reads the current language from GameEntry.Localization, so it can
 * only be called after that component exists. None of the methods checks that the asset exists; a
 * wrong name only fails later, when the asset is loaded.
 */
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 资源工具类。
    /// </summary>
    public static class AssetUtility
    {
        /// <summary>
        /// 获取配置资源路径。
        /// </summary>
        public static string GetConfigAsset(string assetName)
        {
            // Example: "Default" becomes "Assets/Game/Configs/Default.txt". Data tables below use
            // the same .txt extension in their own folder.
            return string.Format("{0}{1}.txt", ConfigDir, assetName);
        }

        /// <summary>
        /// 获取数据表资源路径。
        /// </summary>
        public static string GetDataTableAsset(string assetName)
        {
            return string.Format("{0}{1}.txt", DataTableDir, assetName);
        }

        /// <summary>
        /// 获取字典资源路径。
        /// </summary>
        public static string GetDictionaryAsset(string assetName)
        {
            // The language name adds a folder level, so with English active "Menu" becomes
            // "Assets/Game/Localization/English/Dictionaries/Menu.xml". A path stored before a
            // language switch keeps pointing at the old language's folder.
            return string.Format("{0}{1}/Dictionaries/{2}.xml", LocalizationDir, GameEntry.Localization.Language.ToString(), assetName);
        }

        /// <summary>
        /// 获取字体资源路径。
        /// </summary>
        public static string GetFontAsset(string assetName)
        {
            // Fonts sit directly under the localization root, not in a per-language folder. The
            // upper-case .TTF extension has to match the font files.
            return string.Format("{0}Fonts/{1}.TTF", LocalizationDir, assetName);
        }

        /// <summary>
        /// 获取场景资源路径。
        /// </summary>
        public static string GetSceneAsset(string assetName)
        {
            return string.Format("{0}{1}.unity", ScenesDir, assetName);
        }

        /// <summary>
        /// 获取音乐资源路径。
        /// </summary>
        public static string GetMusicAsset(string assetName)
        {
            // Music and sounds are .mp3 files, while UI sounds further down are .wav files.
            return string.Format("{0}{1}.mp3", MusicDir, assetName);
        }

        /// <summary>
        /// 获取声音资源路径。
        /// </summary>
        public static string GetSoundAsset(string assetName)
        {
            return string.Format("{0}{1}.mp3", SoundsDir, assetName);
        }

        /// <summary>
        /// 获取实体资源路径。
        /// </summary>
        public static string GetEntityAsset(string assetName)
        {
            // Entity and UI form prefabs use separate roots, so the same name can resolve to two
            // different assets.
            return string.Format("{0}{1}.prefab", EntitiesDir, assetName);
        }

        /// <summary>
        /// 获取界面资源路径。
        /// </summary>
        public static string GetUIFormAsset(string assetName)
        {
            return string.Format("{0}{1}.prefab", UIFormsDir, assetName);
        }

        /// <summary>
        /// 获取界面声音资源路径。
        /// </summary>
        public static string GetUISoundAsset(string assetName)
        {
            return string.Format("{0}{1}.wav", UISoundsDir, assetName);
        }

        public static string GetTextureAsset(string assetName)
        {
            return string.Format("{0}{1}.png", TextureDir, assetName);
        }

        public static string GetBurgerItemAsset(string assetName)
        {
            // This folder and the literal folders in the next few methods lie under TextureDir's
            // path but are written out in full, so changing TextureDir or RootDir does not move
            // them.
            return string.Format("{0}{1}.png", "Assets/Game/Textures/Item/Burger/", assetName);
        }

        public static string GetPackageAsset(string assetName)
        {
            return string.Format("{0}{1}.png", "Assets/Game/Textures/Item/Package/", assetName);
        }

        public static string GetFlagAsset(string assetName)
        {
            return string.Format("{0}{1}.png", "Assets/Game/Textures/Item/Flag/", assetName);
        }

        public static string GetCustomerAssets(string assetName)
        {
            return string.Format("{0}{1}.png", "Assets/Game/Textures/Customers/", assetName);
        }

        public static string GetSceneTextureAssets(string assetName)
        {
            return string.Format("{0}{1}.png", "Assets/Game/Textures/Scene/", assetName);
        }

        public static string GetUITextureAssets(string assetName)
        {
            return string.Format("{0}{1}.png", "Assets/Game/Textures/Ui/", assetName);
        }

        public static string GetUIBurgerAssets(string assetName)
        {
            // TaskListItem passes a DRBurgerPrefab.Prefab name here to load the burger model that
            // it places over a task icon.
            return string.Format("{0}{1}.prefab", "Assets/Game/Entities/UIBurger/", assetName);
        }


        public static string GetEffectAssets(string assetName)
        {
            return string.Format("{0}{1}.prefab", "Assets/Game/Entities/Effect/", assetName);
        }

        public static string GetUIItemAssets(string assetName)
        {
            return string.Format("{0}{1}.prefab", "Assets/Game/UI/UIItems/", assetName);
        }

        public static string GetConveyorAsset(string assetName)
        {
            return string.Format("{0}{1}.png", ConveyorDir, assetName);
        }

        public static string GetConveyorMaterialAsset(string assetName)
        {
            return string.Format("{0}{1}.mat", ConveyorMaterialDir, assetName);
        }

        /// <summary>
        /// Every directory constant repeats RootDir's text instead of being built from it, so
        /// changing the root means editing each line.
        /// </summary>
        public const string RootDir = "Assets/Game/";
        public const string ConfigDir = "Assets/Game/Configs/";
        public const string DataTableDir = "Assets/Game/DataTables/";
        public const string LocalizationDir = "Assets/Game/Localization/";
        public const string ScenesDir = "Assets/Game/Scenes/";
        public const string MusicDir = "Assets/Game/Musics/";
        public const string SoundsDir = "Assets/Game/Sounds/";
        public const string EntitiesDir = "Assets/Game/Entities/";
        public const string TextureDir = "Assets/Game/Textures/";
        public const string UIFormsDir = "Assets/Game/UI/UIForms/";
        public const string UISoundsDir = "Assets/Game/UI/UISounds/";
        public const string MaterialDir = "Assets/Game/Materials/";
        public const string ConveyorDir = "Assets/Game/Textures/Conveyor/";

        /// <summary>
        /// Conveyor materials are .mat files in a subfolder of MaterialDir, while conveyor textures
        /// are .png files under TextureDir.
        /// </summary>
        public const string ConveyorMaterialDir = "Assets/Game/Materials/Conveyor/";
    }
}
