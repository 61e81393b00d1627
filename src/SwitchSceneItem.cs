/*
 * One entry of the venue list, driven by a DRScene row. SetData reads the row and calls
 * SetupUnlockMode(true), which shows the lock, the current mark and the unlock offers from
 * PersistentData and wires three buttons: the coin button spends DRScene.Price and unlocks, the ad
 * button asks the SDK manager for a rewarded video whose result comes back through AdEvent, and
 * the item button asks to switch. Each outcome is announced as a SceneItemEvent through FireEvent,
 * and unlocking runs SetupUnlockMode(false) to refresh the visuals without rewiring.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework.Resource;
using System.Collections;
using GameFramework.Event;

namespace LorleVan
{
    public class SwitchSceneItem : MonoBehaviour, IAdSource
    {
        [SerializeField]
        Image ImgLeftLocked;
        [SerializeField]
        Text SceneNameText;
        [SerializeField]
        Image ImgScene;
        [SerializeField]
        Image ImgCurMark;
        [SerializeField]
        GameObject BurgerCont;
        [SerializeField]
        Image ImgRightLocked;
        [SerializeField]
        Text TitleLevelText;
        [SerializeField]
        Text LevelText;
        [SerializeField]
        Image DiamondUnlockCont;
        [SerializeField]
        Image AdUnlockCont;
        [SerializeField]
        Image CoinUnlockCont;
        [SerializeField]
        Button ItemButton;
        [SerializeField]
        Image ImgShading; 
        [SerializeField]
        Image ImgLabelL;
        [SerializeField]
        Image ImgLabelR;

        /// <summary>
        /// Row set by SetData; every other method and every button listener reads it, so SetData
        /// must run first.
        /// </summary>
        DRScene mScene;

        ArrayList ItemList;
        ArrayList BurgerList;

        /// <summary>
        /// Stores the venue as unlocked and shows it so.
        /// </summary>
        private void UnlockItem()
        {
            GameEntry.PersistentData.SetLevelLockState(mScene.Id, false);
            SetupUnlockMode(false);
        }

        /// <summary>
        /// Shows the venue's name, the player level it needs, its lock and whether it is the current one.
        /// </summary>
        public void SetData(int sceneId) 
        {
            mScene = GameEntry.DataTable.GetDataTable<DRScene>().GetDataRow(sceneId);
            // Localizes every child text, inactive ones included; it runs first, so the name and
            // level written below are the final values of those two texts.
            new LocalizeFormatHelper().LocalizedTexts(GetComponentsInChildren<Text>(true));
            SceneNameText.text = LocalizeFormatHelper.GetLocalizedString(mScene.Name);
            LevelText.text = LocalizeFormatHelper.FormatValue(LocalizeFormatHelper.GetLocalizedString("Level_Level"), mScene.Level);
            SetupUnlockMode(true);
        }

        /// <summary>
        /// A locked venue offers its unlock (coins or an ad) once the player level reaches DRScene.Level;
        /// only an unlocked venue other than the current one can be tapped. init wires the buttons.
        /// </summary>
        private void SetupUnlockMode(bool init)
        {
            // With no stored state the default true applies, so a venue counts as locked until
            // UnlockItem stores false.
            bool locked = GameEntry.PersistentData.GetLevelLockState(mScene.Id, true);
            bool current = mScene.Id == GameEntry.PersistentData.GetCurrentLevel();
            // Example: a locked venue with DRScene.Level 5 shows its coin and ad offers at player
            // level 5, but at level 4 only its lock images.
            bool offered = locked && GameEntry.PersistentData.GetPlayerLevel() >= mScene.Level;
            ImgCurMark.gameObject.SetActive(current);
            ImgLeftLocked.gameObject.SetActive(locked);
            ImgRightLocked.gameObject.SetActive(locked);
            ImgShading.gameObject.SetActive(locked);
            CoinUnlockCont.gameObject.SetActive(offered);
            AdUnlockCont.gameObject.SetActive(offered);
            // The current venue is never tappable; any other one is tappable only once unlocked.
            SetItemButtonClickable(!current);
            // Without init, only the visuals refresh; the listeners from the first call stay, and
            // they read mScene when clicked.
            if (!init)
            {
                return;
            }

            CoinUnlockCont.GetComponentInChildren<Text>().text = mScene.Price.CustomString();
            Button coinButton = CoinUnlockCont.GetComponentInChildren<Button>();
            // Clearing first keeps one listener per button if SetData runs again on the same item.
            coinButton.onClick.RemoveAllListeners();
            coinButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                BigInteger coins = GameEntry.PersistentData.GetCoinCount();
                // Not enough coins opens the tip and spends nothing; otherwise the reduced count
                // is stored here, and SwtichSceneForm only animates it.
                if (coins < mScene.Price)
                {
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughCoins");
                    return;
                }
                GameEntry.PersistentData.SetCoinCount(coins - mScene.Price);
                UnlockItem();
                FireEvent(SceneItemEvent.SceneItemEventType.UnlockByCoins);
            });
            Button adButton = AdUnlockCont.GetComponentInChildren<Button>();
            adButton.onClick.RemoveAllListeners();
            adButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                // This item is passed as the IAdSource, and the result of the video arrives in
                // AdEvent.
                Global.SDKManager.GetComponent<NORTETECManager>().ShowRewardVideo(this, AdType.UnlockScene);
            });
            ItemButton.onClick.RemoveAllListeners();
            ItemButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                FireEvent(SceneItemEvent.SceneItemEventType.SwitchScene);
            });
        }

        /// <summary>
        /// Tells the form what happened to this venue: EventData is (DRScene id, DRScene.Price).
        /// </summary>
        private void FireEvent(SceneItemEvent.SceneItemEventType type)
        {
            SceneItemEvent evt = GameFramework.ReferencePool.Acquire<SceneItemEvent>();
            evt.EventType = type;
            // SwtichSceneForm reads First as the venue id and casts Second to BigInteger for the
            // coin animation.
            evt.EventData = new ObjectPair(mScene.Id, mScene.Price);
            GameEntry.Event.Fire(this, evt);
        }

        public void SetItemButtonClickable(bool clickable)
        {
            if (clickable)
            {
                // Even when clickable is requested, a locked venue stays non-interactable; the
                // lock default of true applies here as well.
                ItemButton.interactable = !GameEntry.PersistentData.GetLevelLockState(mScene.Id, true);
            }
            else
            {
                ItemButton.interactable = clickable;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        private void ClearDynamicGameObjects()
        {
            if (BurgerList != null)
            {
                foreach (GameObject obj in ItemList)
                {
                    GameObject.DestroyImmediate(obj);
                }

                ItemList.Clear();

                foreach (GameObject obj in BurgerList)
                {
                    GameObject.DestroyImmediate(obj);
                }

                BurgerList.Clear();
            }
        }

        private void OnDestroy()
        {
            // ClearDynamicGameObjects runs only while the item's own GameObject is active.
            if (gameObject.activeSelf)
            {
                ClearDynamicGameObjects();
            }
        }
        /// <summary>
        /// Only a finished UnlockScene video unlocks; any other ad type, or an unplayed video,
        /// changes nothing.
        /// </summary>
        public void AdEvent(bool played, AdType adType)
        {
            if (played && adType == AdType.UnlockScene )
            {
                UnlockItem();
                FireEvent(SceneItemEvent.SceneItemEventType.UnlockByAd);
            }
        }

    }
}
