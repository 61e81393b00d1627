/*
 * One selectable row in a language list. SetData parses the key into a Language value, ticks the
 * row if it is the current language, and labels it with the localized string for that key. OnMark
 * switches the game language and fires LangItemEvent, but only when the row was not already
 * ticked.
 */
using GameFramework;
using GameFramework.Localization;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class LangItem : MonoBehaviour
    {
        [SerializeField]
        private Text LangText;
        [SerializeField]
        private Image ImgCheck;
        /// <summary>
        /// Set only by SetData, so Key and OnMark rely on SetData having been called first.
        /// </summary>
        private Language mKey;

        /// <summary>
        /// The language this item was given in SetData.
        /// </summary>
        public string Key { get { return mKey.ToString(); } }

        // Start is called before the first frame update
        void Start()
        {

        }
        /// <summary>
        /// The active state of the tick acts as the guard, so marking the current language again
        /// neither sets the language nor fires the event again.
        /// </summary>
        public void OnMark()
        {
            if (!ImgCheck.gameObject.activeSelf)
            {
                ImgCheck.gameObject.SetActive(true);
                GameEntry.Localization.Language = mKey;
                LangItemEvent evt = ReferencePool.Acquire<LangItemEvent>();
                GameEntry.Event.Fire(this,evt);
            }
        }

        public void SetData(string key)
        {
            // Enum.Parse throws when key is not a Language member name.
            mKey = (Language)Enum.Parse(typeof(Language), key);
            string lang = GameEntry.Localization.Language.ToString();
            // The comparison uses the enum name as a string, matching the key passed in.
            if (lang == key)
            {
                ImgCheck.gameObject.SetActive(true);
            }
            else
            {
                ImgCheck.gameObject.SetActive(false);
            }
            LangText.text = LocalizeFormatHelper.GetLocalizedString(key);
        }
    }
}
