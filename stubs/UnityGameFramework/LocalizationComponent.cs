// Stand-in for UnityGameFramework's LocalizationComponent and its LoadDictionarySuccessEventArgs: the current
// language and the raw strings of the loaded dictionaries (AddRawString keeps an existing key's value, as the
// framework does). Loading a dictionary is the game's LocalizationExtension.
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using GameFramework.Localization;

namespace UnityGameFramework.Runtime
{
    public sealed class LocalizationComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();

        public Language Language { get; set; } = Language.English;

        /// <summary>The string of that key formatted with the arguments; an unknown key is itself.</summary>
        public string GetString(string key, params object[] args)
        {
            // An unknown or null key comes back as itself here, while the framework's GetString
            // gives "<NoKey>" followed by the key. A format string that does not fit its arguments
            // gives the raw value, where the framework returns an "<Error>" text.
            if (key == null || !m_Dictionary.TryGetValue(key, out string value)) return key;
            if (args == null || args.Length == 0) return value;
            try { return string.Format(value, args); }
            catch (System.FormatException) { return value; }
        }

        public bool HasRawString(string key) { return key != null && m_Dictionary.ContainsKey(key); }

        public string GetRawString(string key) { return key != null && m_Dictionary.TryGetValue(key, out string value) ? value : null; }

        public bool AddRawString(string key, string value)
        {
            if (string.IsNullOrEmpty(key) || m_Dictionary.ContainsKey(key)) return false;
            m_Dictionary.Add(key, value ?? string.Empty);
            return true;
        }

        public bool RemoveRawString(string key) { return key != null && m_Dictionary.Remove(key); }

    }

    public sealed class LoadDictionarySuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadDictionarySuccessEventArgs).GetHashCode();

        public override int Id { get { return EventId; } }
        public string DictionaryName { get; private set; }
        public string DictionaryAssetName { get; private set; }
        public float Duration { get; private set; }
        public object UserData { get; private set; }

        public static LoadDictionarySuccessEventArgs Create(string dictionaryName, string dictionaryAssetName, float duration, object userData)
        {
            LoadDictionarySuccessEventArgs e = ReferencePool.Acquire<LoadDictionarySuccessEventArgs>();
            e.DictionaryName = dictionaryName;
            e.DictionaryAssetName = dictionaryAssetName;
            e.Duration = duration;
            e.UserData = userData;
            return e;
        }

        public override void Clear()
        {
            DictionaryName = null;
            DictionaryAssetName = null;
            Duration = 0f;
            UserData = null;
        }
    }
}
