/*
 * Base for forms that show the player's level, coin count and diamond count, and animate changes
 * to them. OnOpen fills the texts from GameEntry.PersistentData, subscribes to BurgerOutEvent and
 * loads two reward effects; OnClose destroys the effects and unsubscribes. AddCoins and AddDiamond
 * keep the stored count and the text in step: each restarts a 0.5 second counting coroutine and,
 * for a gain, can fly an effect from a point set by SetCoinEffectPosition or
 * SetDiamondEffectPosition toward the shared tagTransform. Subclasses call these helpers from
 * their own event handlers and may override the virtual ones.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using GameFramework.Resource;
using UnityGameFramework.Runtime;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace LorleVan
{
    public class StatusFormBase : IPxLayout
    {
        [SerializeField]
        protected Button CloseButton;
        [SerializeField]
        protected Text CoinText;
        [SerializeField]
        protected Text DiamondText;
        [SerializeField]
        protected Text LevelTitleText;

        /// <summary>
        /// Each holds the running counting animation so a new change can stop it before starting
        /// another; two coroutines writing the same text would interleave their values.
        /// </summary>
        [SerializeField]
        protected Coroutine diamondCoroutine;
        protected Coroutine coinCoroutine;

        /// <summary>
        /// Effect instances parented under the form; null until their loads complete, and destroyed
        /// in OnClose.
        /// </summary>
        GameObject coinEffect;
        GameObject diamondEffect;
        /// <summary>
        /// Target that the next coin or diamond effect flies to; both setters share it, so the
        /// latest call wins.
        /// </summary>
        RectTransform tagTransform;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);

        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            InitStatusBarText();

            GameEntry.Event.Subscribe(BurgerOutEvent.EventId, OnBurgerOut);

            // OnOpen can run again on the same instance and onClick keeps its listeners, so
            // clearing first leaves one Close per tap.
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(delegate()
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap, null, null);

                Close();
            });

            // Loading is asynchronous, so coinEffect and diamondEffect stay null until the
            // callbacks run; every use checks for null and then simply skips the effect. A load
            // that completes after the form closed makes no effect.
            GameEntry.Resource.LoadAsset(AssetUtility.GetEffectAssets("P_GetReward_Coin"), new LoadAssetCallbacks(
                delegate (string assetName, object asset, float duration, object data)
                {
                    if (Available)
                    {
                        coinEffect = GameObject.Instantiate((GameObject)asset, transform);
                    }
                }
            ));

            GameEntry.Resource.LoadAsset(AssetUtility.GetEffectAssets("P_GetReward_Diamond"), new LoadAssetCallbacks(
                delegate (string assetName, object asset, float duration, object data)
                {
                    if (Available)
                    {
                        diamondEffect = GameObject.Instantiate((GameObject)asset, transform);
                    }
                }
            ));
        }

        private void OnBurgerOut(object sender, GameFramework.Event.GameEventArgs e)
        {
            var evt = e as BurgerOutEvent;

            // With the default saved = true, AddCoins takes the stored coin count as already
            // including AddedCoin and only animates up to it.
            AddCoins(evt.AddedCoin);
        }

        protected virtual void InitStatusBarText()
        {
            string localizedLevelTempl = LocalizeFormatHelper.GetLocalizedString("Level_Level");
            LevelTitleText.text = LocalizeFormatHelper.FormatValue(localizedLevelTempl, GameEntry.PersistentData.GetPlayerLevel());

            // Coins are shown through CustomString, the same format the coin animation uses, while
            // UpdateDiamondText prints the plain number.
            CoinText.text = GameEntry.PersistentData.GetCoinCount().CustomString();

            UpdateDiamondText();
        }

        /// <summary>
        /// Counts DiamondText from orgDiamond to orgDiamond + diff over duration seconds, one value
        /// per frame; AddDiamond starts it after stopping any earlier run.
        /// </summary>
        IEnumerator AddDiamondCo(float duration, int orgDiamond, int diff)
        {
            float time = 0;
            Boolean increase = true;
            // A zero diff only writes the value; a positive one also plays the zoom on the icon
            // under DiamondText, and a negative one counts down without it.
            if (diff < 0)
            {
                increase = false;
            }else if (diff == 0)
            {
                DiamondText.text = orgDiamond.ToString();
                yield break;
            }
            else
            {

                UIExtension.PlayDiamondAnimation(DiamondText.GetComponentInChildren<Image>(), "Coin_Zoom");
            }
            while (time<duration)
            {
                time += Time.deltaTime;

                float ratio;

                // Mathf.Lerp clamps its third argument to 0..1, and both branches give time /
                // duration: with time 0.2 of 0.5, 1 - 0.4 = 0.6 and Lerp(1, 0, 0.6) = 0.4.
                if (increase)
                {
                    ratio = Mathf.Lerp(0, 1, time / duration);
                }
                else
                {
                    ratio = Mathf.Lerp(1, 0, 1 - time / duration);
                }

                // The cast truncates toward zero: diff 7 at ratio 0.5 shows orgDiamond + 3, and
                // diff -7 shows orgDiamond - 3.
                int curIncr = (int)(diff * ratio);

                DiamondText.text = (orgDiamond + curIncr).ToString();

                yield return new WaitForEndOfFrame();
            }

            // Writes the exact end value whatever the last frame showed.
            DiamondText.text = (orgDiamond + diff).ToString();
        }

        /// <summary>
        /// Puts the effect at the source's world position and records the target; while the effect
        /// has not loaded, neither changes.
        /// </summary>
        protected void SetDiamondEffectPosition(Transform transform, RectTransform targetTransform)
        {
            if (diamondEffect != null)
            {
                diamondEffect.transform.position = transform.position;
                tagTransform = targetTransform;
            }
        }

        protected void SetCoinEffectPosition(Transform transform, RectTransform targetTransform)
        {
            if (coinEffect != null)
            {
                coinEffect.transform.position = transform.position;
                tagTransform = targetTransform;
            }
        }
        /// <summary>
        /// The fly effect and sound play only for a gain with a loaded effect, but the stored count
        /// changes for any diff; SetDiamondEffectPosition should run just before so tagTransform
        /// points at the diamond icon.
        /// </summary>
        protected virtual void AddDiamond(int diff)
        {
            if (diamondEffect != null && diff>0)
            {
                ParMove move = diamondEffect.GetComponent<ParMove>();

                move.Play(tagTransform);

                PlaySound(Constant.Sound.GotDiamond);
            }

            // Read before storing, so the animation starts at the pre-change count; if an earlier
            // animation is stopped midway, the text jumps to this value, which is already that
            // change's end.
            int orgDiamond = GameEntry.PersistentData.GetDiamondCount();

            if (diamondCoroutine != null )
            {
                StopCoroutine(diamondCoroutine);
            }

            diamondCoroutine = StartCoroutine(AddDiamondCo(0.5f, orgDiamond, diff));

            GameEntry.PersistentData.SetDiamondCount(orgDiamond + diff);

            // Fired after the new count is stored, so listeners that read PersistentData see it.
            var e = ReferencePool.Acquire<CommonEvent>();
            e.EventType = CommonEventType.DiamondChanged;
            GameEntry.Event.Fire(this, e);

        }

        /// <summary>
        /// Same counting scheme as AddDiamondCo, for the BigInteger coin count shown through
        /// CustomString.
        /// </summary>
        private IEnumerator AddCoinsCo(float duration, BigInteger orgCoin, BigInteger diff)
        {
            float time = 0;
            Boolean increase = true;
            if (diff < 0)
            {
                increase = false;
            }
            else if (diff == 0)
            {
                CoinText.text = orgCoin.CustomString();
                yield break;
            }
            else
            {
                UIExtension.PlayCoinAnimation(CoinText.GetComponentInChildren<Image>(), "Coin_Zoom");
            }
            while (time < duration)
            {
                time += Time.deltaTime;

                float ratio;

                if (increase)
                {
                    ratio = Mathf.Lerp(0, 1, time / duration);
                }
                else
                {
                    ratio = Mathf.Lerp(1, 0, 1 - time / duration);
                }

                // Scaling by a whole percent keeps the arithmetic in BigInteger: diff 250 at ratio
                // 0.37 gives percent 37 and 250 * 37 / 100 = 92 added to orgCoin.
                int percent = (int)(ratio * 100);

                BigInteger curIncr = diff * percent / 100;

                CoinText.text = (orgCoin + curIncr).CustomString();

                yield return new WaitForEndOfFrame();
            }

            CoinText.text = (orgCoin + diff).CustomString();
        }

        /// <summary>
        /// saved tells whether the caller already stored the new count. With saved, nothing is
        /// written and the old value is rebuilt, so stored 1000 and diff 200 animate 800 to 1000.
        /// Without it, 1200 is stored and the text counts 1000 to 1200, and a gain also plays the
        /// coin sound and, if loaded, the fly effect toward tagTransform.
        /// </summary>
        protected virtual void AddCoins(BigInteger diff, bool saved=true)
        {
            if (!saved && diff>0)
            {
                if (coinEffect != null)
                {
                    ParMove move = coinEffect.GetComponent<ParMove>();

                    move.Play(tagTransform);
                }

                PlaySound(Constant.Sound.TaskCoin);
            }

            var orgCoin = GameEntry.PersistentData.GetCoinCount();
            if (saved)
            {
                orgCoin -= diff;
            }
            else
            {
                GameEntry.PersistentData.SetCoinCount(orgCoin + diff);
            }

            // Stopping the running count first leaves a single coroutine writing CoinText.
            if (coinCoroutine != null)
            {
                StopCoroutine(coinCoroutine);
            }

            coinCoroutine = StartCoroutine(AddCoinsCo(0.5f, orgCoin, diff));

        }

        protected virtual void UpdateDiamondText()
        {
            DiamondText.text = string.Format("{0}", GameEntry.PersistentData.GetDiamondCount());
        }

        protected override void OnPause()
        {
            base.OnPause();

        }

        protected override void OnResume()
        {
            base.OnResume();

        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

        }

        protected override void OnClose(object userData)
        {
            base.OnClose(userData);

            // Destroyed Unity objects compare equal to null, so once destroyed the null checks
            // elsewhere skip these effects until the next opening loads new ones.
            if (coinEffect != null)
            {
                Destroy(coinEffect);
            }

            if (diamondEffect != null)
            {
                Destroy(diamondEffect);
            }

            // Pairs with the Subscribe in OnOpen, so a closed form receives no BurgerOutEvent.
            GameEntry.Event.Unsubscribe(BurgerOutEvent.EventId, OnBurgerOut);

        }
    }
}
