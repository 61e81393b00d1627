// Stand-in for UnityGameFramework's ConfigComponent: LoadConfig reads a config text asset (rows as in the data
// tables: an empty first column, then name, comment, value; lines starting with '#' skipped) into named values.
using System.Collections.Generic;
using System.IO;
using GameFramework;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class ConfigComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, string> m_Configs = new Dictionary<string, string>();

        public int Count { get { return m_Configs.Count; } }

        public void LoadConfig(string configName, string configAssetName, int priority, object userData)
        {
            string file = Engine.AssetPath(configAssetName);
            if (!File.Exists(file)) throw new GameFrameworkException(string.Format("Can not load config '{0}' from '{1}'.", configName, configAssetName));
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                string[] columns = line.Split('\t');
                if (columns.Length >= 4) m_Configs[columns[1]] = columns[3];
            }
        }

        public string GetString(string configName, string defaultValue = null)
        {
            return m_Configs.TryGetValue(configName, out string value) ? value : defaultValue;
        }
    }
}
