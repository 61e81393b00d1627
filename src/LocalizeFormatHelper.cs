/*
 * Localizes UGUI Text and TextMesh labels and fills placeholder tokens in them. LocalizedTexts
 * swaps each label's text for its localized string. When the result contains a "{[" and a "]}"
 * token, it first stores the label's original text as a key, under an id built from the parent's
 * name and the label's name. FormatText later looks that key up again, localizes it, and
 * substitutes a value into the tokens. A label with no cached key just receives the value. An
 * ignore list, filled through AddIgnoreText, lets chosen labels keep their text. The main font is
 * static and shared by every instance.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class LocalizeFormatHelper
    {
        /// <summary>
        /// Placeholder tokens replaced by the single-value FormatValue overloads; every occurrence
        /// in the string is replaced.
        /// </summary>
        public const string Replace_Int = "{[Int]}";
        public const string Replace_String = "{[String]}";
        public const string Replace_Image = "{[Image]}";
        public const string Replace_Decimal = "{[Decimal]}";
        /// <summary>
        /// For example, 1234.5m gives "1,234.5". Zero gives an empty string because every digit in
        /// this format is optional.
        /// </summary>
        public const string DecimalFormat = "#,###.##";

        /// <summary>
        /// Shared by all instances and applied to every label passed to LocalizedTexts.
        /// </summary>
        private static Font s_MainFont = null;

        private Dictionary<string, string> m_CachedFormats;
        private readonly List<string> m_IgnoredKeys;

        public LocalizeFormatHelper()
        {
            m_CachedFormats = new Dictionary<string, string>();
            m_IgnoredKeys = new List<string>();
        }

        /// <summary>
        /// A null font is logged and ignored, leaving the previous font in place. Otherwise the
        /// font is stored and assigned to a throwaway Text component, which is destroyed right
        /// after.
        /// </summary>
        public static void SetMainFont(Font mainFont)
        {
            if (mainFont == null)
            {
                Log.Error("Main font is invalid.");
                return;
            }

            s_MainFont = mainFont;

            GameObject go = new GameObject();
            Text t = go.AddComponent<Text>();
            t.font = mainFont;
            Object.Destroy(go);
        }

        public static Font GetMainFont()
        {
            return s_MainFont;
        }

        /// <summary>
        /// For example, "Lv.{[Int]}" with 5 becomes "Lv.5". An empty input comes back empty through
        /// Regex.Unescape.
        /// </summary>
        public static string FormatValue(string stringValue, int value)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                return stringValue.Replace(Replace_Int, value.ToString());
            }

            return Regex.Unescape(stringValue);
        }

        /// <summary>
        /// Uses indexed tokens. For example, "{[0:Int]}/{[1:Int]}" with 3 and 10 becomes "3/10".
        /// </summary>
        public static string FormatValue(string stringValue, int v1, int v2)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                string s1 = stringValue.Replace("{[0:Int]}", v1.ToString());
                return s1.Replace("{[1:Int]}", v2.ToString());
            }

            return Regex.Unescape(stringValue);
        }

        /// <summary>
        /// Fills the "{[0:String]}" token with s and the "{[1:Int]}" token with n.
        /// </summary>
        public static string FormatValue(string stringValue, string s, int n)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                string s1 = stringValue.Replace("{[0:String]}", s);
                return s1.Replace("{[1:Int]}", n.ToString());
            }

            return Regex.Unescape(stringValue);
        }

        public static string FormatValue(string stringValue, string value)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                return stringValue.Replace(Replace_String, value);
            }

            return Regex.Unescape(stringValue);
        }

        public static string FormatValue(string stringValue, decimal value, string format = DecimalFormat)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                return stringValue.Replace(Replace_Decimal, value.ToString(format));
            }

            return Regex.Unescape(stringValue);
        }

        /// <summary>
        /// Builds the lookup id for a label. A Text named "Title" under "Header" gives
        /// "Header-Title", and a label with no parent gives "-Title". Labels that share both names
        /// share one entry.
        /// </summary>
        public static string GetKey(Component text)
        {
            if (text == null)
            {
                return null;
            }

            string parentName = string.Empty;
            if (text.transform.parent != null)
            {
                parentName = text.transform.parent.name;
            }

            return parentName + "-" + text.name;
        }

        public void CacheTextFormat(Text text)
        {
            string key = GetKey(text);
            // A non-null component always yields a non-empty key, so only a null component is
            // skipped here.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // Called before the label's text is overwritten, so this stores the unlocalized key,
            // not the localized string.
            m_CachedFormats[key] = text.text;
        }

        public void CacheTextFormat(TextMesh text)
        {
            string key = GetKey(text);
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            m_CachedFormats[key] = text.text;
        }

        public bool IsFormatCached(Component text)
        {
            string key = GetKey(text);
            return m_CachedFormats.ContainsKey(key);
        }

        /// <summary>
        /// The key is localized again on every call, so the result reflects the current
        /// localization data rather than a stored string.
        /// </summary>
        public void FormatText(Text text, int value)
        {
            if (IsFormatCached(text))
            {
                string key = GetKey(text);
                string formatted = m_CachedFormats[key];
                string localized = GetLocalizedString(formatted);
                text.text = FormatValue(localized, value);
            }
            else
            {
                // With no cached format the label shows only the number, with no surrounding text.
                text.text = value.ToString();
            }
        }

        public void FormatText(Text text, string value)
        {
            if (IsFormatCached(text))
            {
                string key = GetKey(text);
                string formatted = m_CachedFormats[key];
                string localized = GetLocalizedString(formatted);
                text.text = FormatValue(localized, value);
            }
            else
            {
                // With no cached format, the value itself is treated as a localization key.
                text.text = GetLocalizedString(value);
            }
        }

        public void FormatText(Text text, decimal value, string valueFormat = DecimalFormat)
        {
            if (IsFormatCached(text))
            {
                string key = GetKey(text);
                string formatted = m_CachedFormats[key];
                string localized = GetLocalizedString(formatted);
                text.text = FormatValue(localized, value, valueFormat);
            }
            else
            {
                // The value is shown bare, formatted with valueFormat.
                text.text = value.ToString(valueFormat);
            }
        }

        public void FormatText(TextMesh text, int value)
        {
            if (IsFormatCached(text))
            {
                string key = GetKey(text);
                string formatted = m_CachedFormats[key];
                string localized = GetLocalizedString(formatted);
                text.text = FormatValue(localized, value);
            }
            else
            {
                text.text = value.ToString();
            }
        }

        public void FormatText(TextMesh text, string value)
        {
            if (IsFormatCached(text))
            {
                string key = GetKey(text);
                string formatted = m_CachedFormats[key];
                string localized = GetLocalizedString(formatted);
                text.text = FormatValue(localized, value);
            }
            else
            {
                text.text = GetLocalizedString(value);
            }
        }

        public void FormatText(TextMesh text, decimal value, string valueFormat = DecimalFormat)
        {
            if (IsFormatCached(text))
            {
                string key = GetKey(text);
                string formatted = m_CachedFormats[key];
                string localized = GetLocalizedString(formatted);
                text.text = FormatValue(localized, value, valueFormat);
            }
            else
            {
                text.text = value.ToString(valueFormat);
            }
        }

        /// <summary>
        /// Adds a label to the ignore list; null components and duplicates are not added.
        /// </summary>
        public void AddIgnoreText(Component text)
        {
            string key = GetKey(text);
            if (!string.IsNullOrEmpty(key) && !m_IgnoredKeys.Contains(key))
            {
                m_IgnoredKeys.Add(key);
            }
        }

        public void RemoveIgnoreText(Component text)
        {
            string key = GetKey(text);
            if (!string.IsNullOrEmpty(key) && m_IgnoredKeys.Contains(key))
            {
                m_IgnoredKeys.Remove(key);
            }
        }

        /// <summary>
        /// The font is set on every label, including empty and ignored ones, before the skip
        /// checks.
        /// </summary>
        public void LocalizedTexts(IEnumerable<Text> texts)
        {
            foreach (Text text in texts)
            {
                text.font = GetMainFont();
                if (!string.IsNullOrEmpty(text.text))
                {
                    if (m_IgnoredKeys.Contains(GetKey(text)))
                    {
                        continue;
                    }

                    string localized = GetLocalizedString(text.text);
                    // The check only needs "{[" and "]}" to appear somewhere, in any order. Labels
                    // without a token are localized but never cached, so FormatText writes the raw
                    // value into them.
                    if (localized.IndexOf("{[") != -1 && localized.LastIndexOf("]}") != -1)
                    {
                        CacheTextFormat(text);
                    }

                    text.text = localized;
                }
            }
        }

        public void LocalizedTexts(IEnumerable<TextMesh> texts)
        {
            foreach (TextMesh text in texts)
            {
                Font mainFont = GetMainFont();
                text.font = mainFont;
                MeshRenderer renderer = text.GetComponent<MeshRenderer>();
                if (renderer != null)
                {
                    // The renderer's materials are replaced by the single material of the main
                    // font.
                    renderer.materials = new Material[] { mainFont.material };
                }

                if (!string.IsNullOrEmpty(text.text))
                {
                    if (m_IgnoredKeys.Contains(GetKey(text)))
                    {
                        continue;
                    }

                    string localized = GetLocalizedString(text.text);
                    if (localized.IndexOf("{[") != -1 && localized.LastIndexOf("]}") != -1)
                    {
                        CacheTextFormat(text);
                    }

                    text.text = localized;
                }
            }
        }

        /// <summary>
        /// When no entry exists the key itself is returned, so text without a translation passes
        /// through unchanged. Found strings are unescaped, turning an escaped "\n" into a real
        /// newline.
        /// </summary>
        public static string GetLocalizedString(string key)
        {
            if (GameEntry.Localization.HasRawString(key))
            {
                return Regex.Unescape(GameEntry.Localization.GetRawString(key));
            }

            return key;
        }
    }
}
