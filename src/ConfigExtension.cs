/*
 * Adds a LoadConfig extension to ConfigComponent that turns a config name into its asset path
 * through AssetUtility and loads it at the config asset priority, passing userData through.
 */
using GameFramework;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 读取配置文件的扩展方法。
    /// </summary>
    public static class ConfigExtension
    {
        /// <summary>
        /// 加载配置。
        /// </summary>
        /// <param name="configName">配置名称。</param>
        /// <param name="userData">用户自定义数据。</param>
        public static void LoadConfig(this ConfigComponent configComponent, string configName, object userData = null)
        {
            // A null or empty name only logs a warning and returns, so no load is started.
            if (string.IsNullOrEmpty(configName))
            {
                Log.Warning("Config name is invalid.");
                return;
            }

            configComponent.LoadConfig(configName, AssetUtility.GetConfigAsset(configName), Constant.AssetPriority.ConfigAsset, userData);
        }
    }
}
