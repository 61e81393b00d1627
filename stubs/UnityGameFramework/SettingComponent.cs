// Stand-in for UnityGameFramework's SettingComponent: named values kept in a text file under
// Application.persistentDataPath ("GameFrameworkSetting.txt", one "name<TAB>value" a line), read in Awake and
// written by Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class SettingComponent : GameFrameworkComponent
    {
        public const string FileName = "GameFrameworkSetting.txt";

        private readonly SortedDictionary<string, string> m_Settings = new SortedDictionary<string, string>(StringComparer.Ordinal);

        /// <summary>The settings file.</summary>
        public static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        private void Awake() { Load(); }

        private void Load()
        {
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) m_Settings[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        public bool Save()
        {
            // This gives true whenever it returns. A failed write throws out of
            // File.WriteAllLines, whereas the framework's save reports failure by returning false.
            File.WriteAllLines(FilePath, m_Settings.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)), Encoding.UTF8);
            return true;
        }

        public bool HasSetting(string settingName) { return m_Settings.ContainsKey(settingName); }

        public bool GetBool(string settingName, bool defaultValue = false)
        {
            return m_Settings.TryGetValue(settingName, out string v) && bool.TryParse(v, out bool b) ? b : defaultValue;
        }

        public void SetBool(string settingName, bool value) { m_Settings[settingName] = value ? "true" : "false"; }

        public int GetInt(string settingName, int defaultValue = 0)
        {
            return m_Settings.TryGetValue(settingName, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public void SetInt(string settingName, int value) { m_Settings[settingName] = value.ToString(CultureInfo.InvariantCulture); }

        public string GetString(string settingName, string defaultValue = null)
        {
            return m_Settings.TryGetValue(settingName, out string v) ? v : defaultValue;
        }

        public void SetString(string settingName, string value) { m_Settings[settingName] = value ?? string.Empty; }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }
    }
}
