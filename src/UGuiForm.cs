using System.Collections.Generic;
using System.Linq;
using GameFramework.Localization;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 界面基类。初始化时本地化界面上的文字；Close 关闭自己；设备的返回键只交给最上层的界面
    /// （AndroidBackButtonClicked，默认不做事，ShopForm 和 SwtichSceneForm 用它关闭自己）。
    /// </summary>
    public abstract class UGuiForm : UIFormLogic
    {
        /// <summary>
        /// The device's back key: hands it to the top open form. Returns false when no form is open.
        /// </summary>
        public static bool BackKey()
        {
            UGuiForm top = GameEntry.UI.GetTopUIForm()?.Logic as UGuiForm;
            if (top == null)
            {
                return false;
            }

            top.AndroidBackButtonClicked();
            return true;
        }

        /// <summary>
        /// 关闭界面。
        /// </summary>
        public void Close()
        {
            GameEntry.UI.CloseUIForm(UIForm);
        }

        /// <summary>
        /// 播放界面音效（DRUISound 的编号）。
        /// </summary>
        public void PlaySound(int uiSoundId)
        {
            GameEntry.Sound.PlaySound(uiSoundId);
        }

        private Dictionary<Text, string> m_LabelKeys;
        private Language m_Language;

        /// <summary>
        /// Labels of the view hold dictionary keys; they are localized, with the main font, when the form
        /// is created, and the keys are kept for a later language.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Text[] texts = GetComponentsInChildren<Text>(true);
            m_LabelKeys = texts.Where(t => GameEntry.Localization.HasRawString(t.text)).ToDictionary(t => t, t => t.text);
            m_Language = GameEntry.Localization.Language;
            new LocalizeFormatHelper().LocalizedTexts(texts);
        }

        /// <summary>
        /// A form reused after the language changed relabels what it localized when it was created.
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            if (m_Language != GameEntry.Localization.Language)
            {
                m_Language = GameEntry.Localization.Language;
                foreach (KeyValuePair<Text, string> label in m_LabelKeys)
                {
                    label.Key.text = LocalizeFormatHelper.GetLocalizedString(label.Value);
                }
            }
        }

        /// <summary>
        /// 返回键。只有最上层的界面收到。
        /// </summary>
        protected virtual void AndroidBackButtonClicked()
        {
        }
    }
}
