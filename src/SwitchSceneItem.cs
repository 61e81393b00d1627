using UnityEngine;
using UnityEngine.UI;
using GameFramework.Resource;
using System.Collections;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// One venue entry in the venue list; unlocking can also be triggered by an ad through
    /// IAdSource.
    /// </summary>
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

        DRScene mScene;

        ArrayList ItemList;
        ArrayList BurgerList;

        private void UnlockItem()
        {
        }

        public void SetData(int sceneId) 
        {
        }

        private void SetupUnlockMode(bool init)
        {
        }

        /// <summary>
        /// Making it clickable still leaves it disabled while the venue is locked, so it can only
        /// be enabled for unlocked venues.
        /// </summary>
        public void SetItemButtonClickable(bool clickable)
        {
            if (clickable)
            {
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

        /// <summary>
        /// Only BurgerList is checked before both lists are cleared, so ItemList must be set
        /// whenever BurgerList is.
        /// </summary>
        private void ClearDynamicGameObjects()
        {
            if (BurgerList != null)
            {
                foreach (GameObject obj in ItemList)
                {
                    // DestroyImmediate removes the objects at once rather than at the end of the
                    // frame, before the lists are cleared.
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
            // Cleanup runs only while the object itself is active; an item destroyed while
            // inactive skips it.
            if (gameObject.activeSelf)
            {
                ClearDynamicGameObjects();
            }
        }
        public void AdEvent(bool played, AdType adType)
        {
            if (played && adType == AdType.UnlockScene )
            {

            }
        }

    }
}
