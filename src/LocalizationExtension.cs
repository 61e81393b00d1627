using System.Xml;
using GameFramework.Resource;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 本地化扩展。字典是 xml：&lt;Dictionaries&gt;&lt;Dictionary Language=".."&gt;&lt;String Key=".." Value=".."/&gt;。
    /// </summary>
    public static class LocalizationExtension
    {
        /// <summary>
        /// Loads the dictionary of the current language, adds its strings (a key already there keeps its value,
        /// so a reload removes the keys first, as SettingForm does), then fires LoadDictionarySuccessEventArgs
        /// with the user data. A missing dictionary only logs a warning.
        /// </summary>
        public static void LoadDictionary(this LocalizationComponent localizationComponent, string dictionaryName, object userData = null)
        {
            if (string.IsNullOrEmpty(dictionaryName))
            {
                Log.Warning("Dictionary name is invalid.");
                return;
            }

            string assetName = AssetUtility.GetDictionaryAsset(dictionaryName);
            GameEntry.Resource.LoadAsset(assetName, typeof(TextAsset), new LoadAssetCallbacks(
                (name, asset, duration, data) =>
                {
                    ParseDictionary(localizationComponent, ((TextAsset)asset).text);
                    GameEntry.Event.Fire(localizationComponent, LoadDictionarySuccessEventArgs.Create(dictionaryName, assetName, duration, userData));
                },
                (name, status, errorMessage, data) =>
                {
                    Log.Warning("Can not load dictionary '{0}': {1}", dictionaryName, errorMessage);
                }));
        }

        /// <summary>
        /// Adds the strings of the dictionaries for the current language (or with no Language attribute).
        /// </summary>
        private static void ParseDictionary(LocalizationComponent localizationComponent, string text)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(text);
            string language = localizationComponent.Language.ToString();
            foreach (XmlNode dictionary in xmlDocument.SelectSingleNode("Dictionaries").ChildNodes)
            {
                XmlNode languageNode = dictionary.Attributes?.GetNamedItem("Language");
                if (dictionary.Name != "Dictionary" || (languageNode != null && languageNode.Value != language))
                {
                    continue;
                }

                foreach (XmlNode item in dictionary.ChildNodes)
                {
                    if (item.Name != "String")
                    {
                        continue;
                    }

                    string key = item.Attributes.GetNamedItem("Key").Value;
                    string value = item.Attributes.GetNamedItem("Value")?.Value;
                    if (!localizationComponent.AddRawString(key, value))
                    {
                        Log.Warning("Can not add raw string with key '{0}' which may be invalid or duplicate.", key);
                    }
                }
            }
        }
    }
}
