/*
 * Pop-up form that shows either a localized text tip or a "+amount" resource line, chosen by the
 * type of the userData passed when the form opens. OnOpen switches the visible elements and then
 * plays the "Tips_In" tween. OnClose rewinds all child tweens so the next open starts from the
 * beginning.
 */
using LorleVan;
using DG.Tweening;
using GameFramework.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class TipMessageForm : UGuiForm
    {
        public Text TextTip = null;

        public Text TextResource = null;

        public Image ImgDiamond = null;

        public Image ImgCoin = null;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // A string is a localization key. An empty key keeps the previous text but still shows
            // the tip line.
            if (userData is string)
            {
                string str = userData as string;
                if (!string.IsNullOrEmpty(str))
                {
                    this.TextTip.text = LocalizeFormatHelper.GetLocalizedString(str);
                }
                this.TextTip.gameObject.SetActive(true);
                this.TextResource.gameObject.SetActive(false);
            }
            else if (userData is ObjectPair)
            {
                ObjectPair userDatas = (ObjectPair)userData;
                bool isCoin = (bool)userDatas.First;

                if (isCoin)
                {
                    BigInteger resCount = (BigInteger)userDatas.Second;
                    this.ImgCoin.gameObject.SetActive(true);
                    this.ImgDiamond.gameObject.SetActive(false);
                    this.TextResource.text = "+" + resCount.CustomString();
                }
                else
                {
                    int diamondCount = (int)userDatas.Second;
                    this.ImgCoin.gameObject.SetActive(false);
                    this.ImgDiamond.gameObject.SetActive(true);
                    this.TextResource.text = string.Format("+{0}", diamondCount);
                }

                this.TextTip.gameObject.SetActive(false);
                this.TextResource.gameObject.SetActive(true);
            }

            // For any other userData type, neither branch changes what is visible, but the
            // animation still plays.
            StartAnimation();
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

            var anis = this.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
            foreach (var ani in anis)
            {
                ani.DORewind();
            }
        }

        protected void StartAnimation()
        {
            var anis = this.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
            // Takes the first child DOTweenAnimation whose id is "Tips_In". Unity's bool
            // conversion treats a missing one as false, and then nothing plays.
            var inItem = anis.FirstOrDefault((p) => p.id.Equals("Tips_In"));
            if (inItem)
            {
                inItem.DOPlayById("Tips_In");
            }
        }
    }
}
