/*
 * Fills one row of a task list from a DRTask row and handles claiming its reward. SetData resets
 * anything a previous task left on the row, then loads the coin or diamond icon. It branches on
 * task type to set the label colour, icon, progress slider and localized description. Sprites and
 * the burger model arrive in asynchronous load callbacks, so they can appear after SetData
 * returns. When progress reaches the target, the claim button is enabled; clicking it rewinds the
 * row's tweens, plays "Task_Zoom" and fires a TaskItemEvent once that tween completes.
 */
using DG.Tweening;
using GameFramework.DataTable;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class TaskListItem : MonoBehaviour
    {
        [SerializeField]
        private Image ImgIcon = null;

        [SerializeField]
        private Text TextDesc = null;

        [SerializeField]
        private Slider Slider = null;

        [SerializeField]
        private Button BtnGet = null;

        [SerializeField]
        private Image ImgReward = null;

        [SerializeField]
        private Image ImgType = null;

        [SerializeField]
        private Text RewardText = null;

        [SerializeField]
        private Image ImgScene = null;

        /// <summary>
        /// Burger model created under ImgIcon by the burger branch; it is destroyed on the next
        /// SetData and in OnDestroy.
        /// </summary>
        private GameObject dynBurger;

        /// <summary>
        /// The claim listener reads this field when its tween finishes, so the event carries the
        /// task from the most recent SetData.
        /// </summary>
        private DRTask mTask;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Can be called again on the same row with a different task; every visual that only some
        /// branches set is reset before branching.
        /// </summary>
        public void SetData(DRTask task)
        {
            mTask = task;

            // The first Text under the slider shows progress as "current/target".
            var SliderText = Slider.GetComponentInChildren<Text>();
            var taskDesc = LocalizeFormatHelper.GetLocalizedString(task.TaskDesc);

            RewardText.text = task.RewardAmount.CustomString();

            // Read here but used only by the player-level branch.
            var playerLevel = GameEntry.PersistentData.GetPlayerLevel();

            // Only the function-level branch turns this icon back on.
            ImgScene.gameObject.SetActive(false);
            // Likewise the model and the transparent icon of an earlier burger task; only the
            // burger branch sets them again.
            if (dynBurger != null)
            {
                GameObject.Destroy(dynBurger);
            }
            // Restored to white because the burger branch makes the icon clear so the model shows
            // through.
            ImgIcon.color = Color.white;
            // Any reward type other than Coin gets the diamond icon.
            if (task.RewardType == TaskRewardType.Coin)
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets("U_Icon_Coin_1"), typeof(Sprite), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    ImgReward.sprite = (Sprite)asset;
                }));
            }
            else
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets("U_Icon_Diamond_1"), typeof(Sprite), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    ImgReward.sprite = (Sprite)asset;
                }));
            }

            if (task.TaskType == TaskType.PlayerLevelTask)
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(task.TaskIcon), typeof(Sprite), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    ImgIcon.sprite = (Sprite)asset;
                }));

                Color playerColor;
                ColorUtility.TryParseHtmlString("#6497f4", out playerColor);
                ImgType.color = playerColor;
                ImgType.GetComponentInChildren<Text>().text = LocalizeFormatHelper.GetLocalizedString("Task_Label_Player");

                int targetLevel = task.TaskTagValue;
                // Example: level 3 with target 5 gives a slider value of 0.6 and "3/5". At or
                // above the target the text is clamped to "5/5". The division only runs when the
                // level is below the target.
                if (playerLevel >= targetLevel)
                {
                    this.Slider.value = 1f;

                    SliderText.text = string.Format("{0}/{1}", targetLevel, targetLevel);
                    EnableButton();
                }
                else
                {
                    // Both values are cast to float; integer division would show 0 until the
                    // target is reached.
                    this.Slider.value = (float)playerLevel / (float)targetLevel;

                    SliderText.text = string.Format("{0}/{1}", playerLevel, targetLevel);
                    BtnGet.interactable = false;
                }


                TextDesc.text = LocalizeFormatHelper.FormatValue(taskDesc, targetLevel);
            }
            else if (task.TaskType == TaskType.FunctionLevelTask)
            {
                Color functionColor;
                ColorUtility.TryParseHtmlString("#6497f4", out functionColor);
                ImgType.color = functionColor;
                ImgType.GetComponentInChildren<Text>().text = LocalizeFormatHelper.GetLocalizedString("Task_Label_Upgrade");

                int sceneId = task.SceneId();
                int targetLevel = task.TaskTagValue;

                // A function type of 1 reads the elevator level; any other value reads the
                // restaurant level of the same scene.
                int curLevel = task.FunctionType() == 1 ? GameEntry.PersistentData.GetElevetorLevel(sceneId) : GameEntry.PersistentData.GetResturantLevel(sceneId);

                // The scene badge is shown only when SceneIcon has more than one character.
                if (task.SceneIcon.Length > 1)
                {
                    ImgScene.gameObject.SetActive(true);
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(task.SceneIcon), typeof(Sprite), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        ImgScene.sprite = (Sprite)asset;
                    }));
                }


                if (curLevel >= targetLevel)
                {
                    this.Slider.value = 1f;

                    SliderText.text = string.Format("{0}/{1}", targetLevel, targetLevel);
                    EnableButton();
                }
                else
                {
                    this.Slider.value = (float)curLevel / (float)targetLevel;

                    SliderText.text = string.Format("{0}/{1}", curLevel, targetLevel);
                    BtnGet.interactable = false;
                }


                // The same scene id supplies the localized scene name, which is passed to the
                // description before the target level.
                var drScene = GameEntry.DataTable.GetDataTable<DRScene>().GetDataRow(task.SceneId());
                var sceneName = LocalizeFormatHelper.GetLocalizedString(drScene.Name);

                TextDesc.text = LocalizeFormatHelper.FormatValue(taskDesc, sceneName, targetLevel);
            }
            else if (task.TaskType == TaskType.BurgerLevelTask)
            {
                Color burgerColor;
                ColorUtility.TryParseHtmlString("#6497f4", out burgerColor);
                ImgType.color = burgerColor;

                ImgType.GetComponentInChildren<Text>().text = LocalizeFormatHelper.GetLocalizedString("Task_Label_Burger");

                // Matches the prefab row whose burger id equals TaskTagType and whose level equals
                // the target. If no row matches, no model is loaded and the icon stays white with
                // its current sprite.
                var drBurgerPrefab = GameEntry.DataTable.GetDataTable<DRBurgerPrefab>().GetDataRow((p) => p.BurgerId == task.TaskTagType && p.Level == task.TaskTagValue);
                if (drBurgerPrefab != null)
                {
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUIBurgerAssets(drBurgerPrefab.Prefab), typeof(GameObject), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        // Parenting the model to ImgIcon puts it in the icon's place; clearing the
                        // icon colour leaves only the model visible.
                        dynBurger = UnityEngine.GameObject.Instantiate((GameObject)asset, ImgIcon.transform);

                        this.ImgIcon.color = UnityEngine.Color.clear;
                    }));
                }

                // In this branch TaskTagType is the burger id, used both for the saved level and
                // for the DRBurger name lookup below.
                int burgerLevel = GameEntry.PersistentData.GetBurgerLevel(task.TaskTagType);

                int targetLevel = task.TaskTagValue;

                if (burgerLevel >= targetLevel)
                {
                    this.Slider.value = 1f;

                    SliderText.text = string.Format("{0}/{1}", targetLevel, targetLevel);
                    EnableButton();
                }
                else
                {
                    this.Slider.value = (float)burgerLevel / (float)targetLevel;

                    SliderText.text = string.Format("{0}/{1}", burgerLevel, targetLevel);
                    BtnGet.interactable = false;
                }

                var drBurger = GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRow((p) => p.BurgerType == task.TaskTagType);
                var burgerName = LocalizeFormatHelper.GetLocalizedString(drBurger.Name);

                TextDesc.text = LocalizeFormatHelper.FormatValue(taskDesc, burgerName, targetLevel);
            }
            else
            {
                Color specialColor;
                ColorUtility.TryParseHtmlString("#F86060", out specialColor);
                ImgType.color = specialColor;
                ImgType.GetComponentInChildren<Text>().text = LocalizeFormatHelper.GetLocalizedString("Task_Label_Special");

                int shownCount = 0;
                int targetLevel = task.TaskTagValue;

                // Tag type 1 counts VIP shows; any other value counts super burger shows. Both
                // load the same TaskIcon.
                if (task.TaskTagType == 1)
                {
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(task.TaskIcon), typeof(Sprite), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        ImgIcon.sprite = (Sprite)asset;
                    }));

                    shownCount = GameEntry.PersistentData.GetVipShownCount();
                }
                else
                {
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(task.TaskIcon), typeof(Sprite), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        ImgIcon.sprite = (Sprite)asset;
                    }));

                    shownCount = GameEntry.PersistentData.GetSuperBurgerShownCnt();
                }

                if (shownCount >= targetLevel)
                {
                    this.Slider.value = 1f;

                    SliderText.text = string.Format("{0}/{1}", targetLevel, targetLevel);
                    EnableButton();
                }
                else
                {
                    this.Slider.value = (float)shownCount / (float)targetLevel;

                    SliderText.text = string.Format("{0}/{1}", shownCount, targetLevel);
                    BtnGet.interactable = false;
                }

                TextDesc.text = LocalizeFormatHelper.FormatValue(taskDesc, targetLevel);
            }

            // Clears the previous task's listener so repeated SetData calls do not stack handlers
            // that would fire several events per click.
            BtnGet.onClick.RemoveAllListeners();

            var btnText = BtnGet.GetComponentInChildren<Text>();
            btnText.text = LocalizeFormatHelper.GetLocalizedString("Button_Claim");

            BtnGet.onClick.AddListener(() =>
            {
                // Disabled at once so a second click during the animation cannot fire a second
                // event.
                BtnGet.interactable = false;

                // Rewinds every child tween, including the Button_Zoom started by EnableButton, so
                // the claim animation starts from the rest pose.
                var anis = this.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
                foreach (var ani in anis)
                {
                    ani.DORewind();
                }

                var animation = this.GetComponent<DG.Tweening.DOTweenAnimation>();
                // The event is only fired when the row's own tween finishes; the event object
                // comes from the reference pool rather than being constructed.
                animation.tween.OnComplete(() =>
                {
                    var taskEvent = GameFramework.ReferencePool.Acquire<TaskItemEvent>();
                    taskEvent.Task = mTask;
                    GameEntry.Event.Fire(this, taskEvent);
                });

                animation.DOPlayById("Task_Zoom");
            });
        }

        /// <summary>
        /// Returns the rect of the reward image, which shows the coin or diamond icon depending on
        /// the reward type.
        /// </summary>
        public RectTransform GetDiamondOrCoinTransform()
        {
            return ImgReward.rectTransform;
        }

        private void EnableButton()
        {
            BtnGet.interactable = true;
            // Expects a DOTweenAnimation on the button's parent object, which plays the
            // "Button_Zoom" pulse.
            var btnAnimation = this.BtnGet.transform.parent.gameObject.GetComponent<DG.Tweening.DOTweenAnimation>();
            btnAnimation.DOPlayById("Button_Zoom");
        }

        /// <summary>
        /// Rewinds child tweens and removes the burger model so neither outlives the row.
        /// </summary>
        void OnDestroy()
        {
            var anis = this.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
            foreach (var ani in anis)
            {
                ani.DORewind();
            }

            if (dynBurger != null)
            {
                GameObject.Destroy(dynBurger);
            }

        }
    }
}
