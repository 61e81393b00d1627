/*
 * Shows the level-up reward panel, pays the reward into the saved coin count and closes itself
 * through an exit animation. OnOpen reads the current player level, takes its row from the
 * DRPlayerLevel table and wires both buttons. Closing pays the base reward at once; the ad button
 * only starts a reward video, and the ad payout arrives later through AdEvent, the IAdSource
 * callback. Both payout paths share the closing flag, so only the first of them pays. Each path
 * then fires the same events and plays the same exit animation.
 */
using GameFramework;
using GameFramework.Event;
using System.Collections;
using System.Linq;
using System.Numerics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class LevelUpForm : UGuiForm, IAdSource
    {
        [SerializeField]
        private Text OldLevel;
        [SerializeField]
        private Text NewLevel;
        [SerializeField]
        private Button AdButton;
        [SerializeField]
        private Button CloseButton;
        [SerializeField]
        private Text RewardText;

        /// <summary>
        /// The label texts as loaded from the prefab, kept as format templates for
        /// LocalizeFormatHelper; OnClose writes them back.
        /// </summary>
        private string oldFormat;
        private string newFormat;

        /// <summary>
        /// Copied from the level row at open; the coin roll-up and the ad payout both read it.
        /// </summary>
        private BigInteger reward;
        // Set by the first payout, so a second tap or an ad during the exit animation pays nothing more.
        private bool closing;

        public LevelUpForm()
        {
        }

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            PlaySound((int)SoundId.ScoreAndCoins);

            // Each looked-up id must exist among the child animations; a missing one gives null
            // from FirstOrDefault, and the next member access throws.
            var anims = GetComponentsInChildren<DOTweenAnimation>();
            var shadowIn = anims.FirstOrDefault(p => p.id == "Shadow_In");
            var frameIn = anims.FirstOrDefault(p => p.id == "Frame_In");
            RewardText.text = "0";
            // The coin roll-up is tied to the moment Frame_In starts playing, not to the open
            // call, and is hooked before Shadow_In is played.
            frameIn.tween.OnPlay(() =>
            {
                StartCoroutine(RollCoinTextCo(0.3f));
            });
            shadowIn.DOPlayById("Shadow_In");

            // The templates must be read before the labels are overwritten below.
            oldFormat = OldLevel.text;
            newFormat = NewLevel.text;

            var level = GameEntry.PersistentData.GetPlayerLevel();
            var row = GameEntry.DataTable.GetDataTable<DRPlayerLevel>().GetDataRow(p => p.Id == level);

            // With level 5, the old label is formatted with 4 and the new one with 5.
            OldLevel.text = LocalizeFormatHelper.FormatValue(oldFormat, level - 1);
            NewLevel.text = LocalizeFormatHelper.FormatValue(newFormat, level);
            reward = row.Reward;
            // The form instance is reused across opens, so the payout guard must be cleared on
            // every open.
            closing = false;
            // Without clearing, each reopen would add another listener, and one tap would then run
            // the handler several times.
            AdButton.onClick.RemoveAllListeners();
            AdButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound((int)UIAudioType.UISwitch);

                var nortetec = Global.SDKManager.GetComponent<NORTETECManager>();
                // Nothing is paid here; this form is passed as the ad source, and its AdEvent runs
                // when the video reports back.
                nortetec.ShowRewardVideo(this, AdType.LevelUp);
                nortetec.RAdSource.from = "levelup";
                nortetec.SendEvent(SDKStatisticsEventType.RewardAd);
            });
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() =>
            {
                if (closing)
                {
                    return;
                }
                closing = true;
                GameEntry.Sound.PlaySound((int)UIAudioType.UISwitch);

                BigInteger coinCount = GameEntry.PersistentData.GetCoinCount();
                PlaySound((int)SoundId.GetCoin);
                // Only the base row reward is added: with 1000 coins and a reward of 250, the
                // saved count becomes 1250.
                GameEntry.PersistentData.SetCoinCount(coinCount + row.Reward);
                SendEvent(false);
                AnimationClose();
            });
        }

        private IEnumerator RollCoinTextCo(float duration)
        {
            // The fixed 0.3 s wait comes before the roll, so with duration 0.3 the count ends
            // about 0.6 s after Frame_In starts.
            yield return new WaitForSeconds(0.3f);
            float time = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                // Progress is cut to whole percent so BigInteger math can be used; with reward 250
                // and time at half the duration, percent is 50 and 125 is shown.
                int percent = (int)(Mathf.Lerp(0, 1, time / duration) * 100);
                var curr = reward * percent / 100;
                RewardText.text = curr.CustomString();
                yield return new WaitForEndOfFrame();
            }
            // Sets the exact final value, also when the loop never runs because duration is zero
            // or less.
            RewardText.text = reward.CustomString();

            // The close button's entry animation sits on the button's parent and only plays once
            // the count has finished.
            var buttonIn = CloseButton.transform.parent.GetComponent<DOTweenAnimation>();
            buttonIn.DOPlayById("Button_In");
        }

        /// <summary>
        /// Fires GotLevelBonus from a pooled CommonEvent with adShown in ExtraData, then reports
        /// the level-up to the SDK manager with multiple_type 3 for the ad path and 1 otherwise.
        /// The level is read again at send time.
        /// </summary>
        private void SendEvent(bool adShown)
        {
            var lEvent = ReferencePool.Acquire<CommonEvent>();
            lEvent.ExtraData = adShown;
            lEvent.EventType = CommonEventType.GotLevelBonus;
            GameEntry.Event.Fire(this, lEvent);

            var sdkManager = Global.SDKManager.GetComponent<NORTETECManager>();
            sdkManager.PlayerLevelupObj.level = GameEntry.PersistentData.GetPlayerLevel();
            sdkManager.PlayerLevelupObj.multiple_type = adShown ? 3 : 1;
            sdkManager.SendEvent(SDKStatisticsEventType.PlayerLevelUp);
        }

        private void AnimationClose()
        {
            // Close is hooked to the completion of Shadow_Out, but only Frame_Out is started here,
            // so the form closes when the Shadow_Out tween completes.
            var anims = GetComponentsInChildren<DOTweenAnimation>();
            var shadowOut = anims.FirstOrDefault(p => p.id == "Shadow_Out");
            shadowOut.tween.OnComplete(() =>
            {
                Close();
            });
            var frameOut = anims.FirstOrDefault(p => p.id == "Frame_Out");
            frameOut.DOPlayById("Frame_Out");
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
            var anims = GetComponentsInChildren<DOTweenAnimation>();
            // Restoring the templates lets the next OnOpen format the raw text again instead of an
            // already formatted number.
            OldLevel.text  = oldFormat;
            NewLevel.text = newFormat;
            foreach (var anim in anims)
            {
                // Rewinding all child tweens makes the next open replay them from their start
                // state.
                anim.DORewind();
            }
        }

        public void AdEvent(bool played, AdType adType)
        {
            // Callbacks for other ad types or for unfinished videos are ignored, leaving the form
            // open; so is one that lands after a payout.
            if (played && adType == AdType.LevelUp && !closing)
            {
                closing = true;
                var multiplier = 3;
                // The multiplier defaults to 3, and a DRParam row overrides it; int.Parse throws
                // on a non-integer Value. With reward 250 and Value "5", 1250 coins are added.
                var param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Advertisement_LevelUp");
                if (param != null)
                {
                    multiplier = int.Parse(param.Value);
                }
                BigInteger coinCount = GameEntry.PersistentData.GetCoinCount();
                PlaySound((int)SoundId.GetCoin);
                // The reward times the multiplier replaces the base reward; the two are not added
                // together.
                GameEntry.PersistentData.SetCoinCount(reward * multiplier + coinCount);
                SendEvent(true);
                AnimationClose();
            }
        }
    }
}
