using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 界面扩展。界面没有配置表：每个 UIFormId 的界面资源以处理它的界面类命名，
    /// 例如 GameForm 为 "Assets/Game/UI/UIForms/GameForm.prefab"，全部在 "Default" 组里。
    /// </summary>
    public static class UIExtension
    {
        public const string DefaultUIGroup = "Default";

        private static readonly Dictionary<UIFormId, string> s_UIFormNames = new Dictionary<UIFormId, string>
        {
            { UIFormId.GameForm, "GameForm" },
            { UIFormId.BurgerForm, "LevelUpBase" },
            { UIFormId.LevelUpForm, "LevelUpForm" },
            { UIFormId.TipMessageForm, "TipMessageForm" },
            { UIFormId.OfflineEarning, "OfflineForm" },
            { UIFormId.SwitchScene, "SwtichSceneForm" },
            { UIFormId.ShopForm, "ShopForm" },
            { UIFormId.SettingForm, "SettingForm" },
            { UIFormId.ReviewForm, "ReviewForm" },
            { UIFormId.TaskForm, "TaskForm" },
            { UIFormId.AdEarningForm, "AdEarningForm" },
            { UIFormId.LoadingForm, "LoadingForm" },
            { UIFormId.BonusForm, "BonusForm" },
        };

        /// <summary>
        /// 界面资源路径；Undefined 为 null。
        /// </summary>
        public static string GetUIFormAssetName(UIFormId uiFormId)
        {
            string name;
            return s_UIFormNames.TryGetValue(uiFormId, out name) ? AssetUtility.GetUIFormAsset(name) : null;
        }

        /// <summary>
        /// Opens the form with that user data and returns its serial id. A form is open once at most: while it
        /// is open, opening it again does nothing and returns null.
        /// </summary>
        public static int? OpenUIForm(this UIComponent uiComponent, UIFormId uiFormId, object userData = null)
        {
            string assetName = GetUIFormAssetName(uiFormId);
            if (assetName == null)
            {
                Log.Warning("Can not open UI form '{0}'.", uiFormId);
                return null;
            }

            if (uiComponent.HasUIForm(assetName))
            {
                return null;
            }

            return uiComponent.OpenUIForm(assetName, DefaultUIGroup, Constant.AssetPriority.UIFormAsset, false, userData);
        }

        /// <summary>
        /// 播放金币图标上的动画（该 id 的 DOTween）。
        /// </summary>
        public static void PlayCoinAnimation(Image coinImage, string tweenId)
        {
            PlayTween(coinImage, tweenId);
        }

        /// <summary>
        /// 播放钻石图标上的动画（该 id 的 DOTween）。
        /// </summary>
        public static void PlayDiamondAnimation(Image diamondImage, string tweenId)
        {
            PlayTween(diamondImage, tweenId);
        }

        private static void PlayTween(Component icon, string tweenId)
        {
            if (icon == null)
            {
                return;
            }

            foreach (DOTweenAnimation anim in icon.GetComponents<DOTweenAnimation>())
            {
                if (anim.id == tweenId)
                {
                    anim.DORestartById(tweenId);
                    return;
                }
            }
        }
    }
}
