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

        /// <summary>
        /// Labels of the view hold dictionary keys; they are localized once, with the main font, when the form
        /// is created.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            new LocalizeFormatHelper().LocalizedTexts(GetComponentsInChildren<Text>(true));
        }

        /// <summary>
        /// 返回键。只有最上层的界面收到。
        /// </summary>
        protected virtual void AndroidBackButtonClicked()
        {
        }
    }
}
