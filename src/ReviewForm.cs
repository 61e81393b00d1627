/*
 * Runs a five-star rating popup that lets the player pick one to five stars and send the score.
 * OnOpen resets the shared mScore to 0, hides every filled-star image, disables Submit and rebinds
 * all button handlers. A star click goes through StarButtonClicked, which lights that many stars,
 * stores the score and enables Submit. Submit and Close both end in AnimateClose, whose fade-out
 * calls Close when it finishes. OnClose rewinds every tween so the next opening plays from its
 * start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace LorleVan
{
    public class ReviewForm : UGuiForm
    {
      [SerializeField]
      private Button ButtonStar1;
      [SerializeField]
      private Button ButtonStar2;
      [SerializeField]
      private Button ButtonStar3;
      [SerializeField]
      private Button ButtonStar4;
      [SerializeField]
      private Button ButtonStar5;
      [SerializeField]
      private Button SubmitButton;
      [SerializeField]
      private Button CloseButton;

      /// <summary>
      /// Holds 0 from OnOpen until a star is clicked, then 1 to 5; Submit reads it.
      /// </summary>
      private int mScore;

      protected override void OnInit(object userData)
        {
            base.OnInit(userData);            
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // Reset on every opening so a score chosen before an earlier close cannot be
            // submitted.
            mScore = 0;

            SubmitButton.interactable = false;
            // The child named "Image" on each star button is the filled look that
            // StarButtonClicked turns on; hiding all five starts the form with no stars shown.
            ButtonStar1.gameObject.transform.Find("Image").gameObject.SetActive(false);
            ButtonStar2.gameObject.transform.Find("Image").gameObject.SetActive(false);
            ButtonStar3.gameObject.transform.Find("Image").gameObject.SetActive(false);
            ButtonStar4.gameObject.transform.Find("Image").gameObject.SetActive(false);
            ButtonStar5.gameObject.transform.Find("Image").gameObject.SetActive(false);

            // Picks the DOTween component on this object whose id is "Shadow_In" and plays that id
            // as the opening animation.
            DG.Tweening.DOTweenAnimation shadow_In = (from p in GetComponents<DG.Tweening.DOTweenAnimation>() where p.id == "Shadow_In" select p).FirstOrDefault();
            shadow_In.DOPlayById("Shadow_In");

            
            //bind events
            ButtonStar1.onClick.RemoveAllListeners();
            // Listeners are cleared before adding, so reopening the same form instance does not
            // stack handlers. Each star passes its zero-based position, 0 for the first through 4
            // for the fifth.
            ButtonStar1.onClick.AddListener(() => { StarButtonClicked(0); });

            ButtonStar2.onClick.RemoveAllListeners();
            ButtonStar2.onClick.AddListener(() => { StarButtonClicked(1); });

            ButtonStar3.onClick.RemoveAllListeners();
            ButtonStar3.onClick.AddListener(() => { StarButtonClicked(2); });

            ButtonStar4.onClick.RemoveAllListeners();
            ButtonStar4.onClick.AddListener(() => { StarButtonClicked(3); });

            ButtonStar5.onClick.RemoveAllListeners();
            ButtonStar5.onClick.AddListener(() => { StarButtonClicked(4); });

          CloseButton.onClick.RemoveAllListeners();
          CloseButton.onClick.AddListener(() => { AnimateClose(); });
          
          SubmitButton.onClick.RemoveAllListeners();
          SubmitButton.onClick.AddListener(() => {
              // The manager is fetched from the SDK object at click time, not cached on open.
              var manager = Global.SDKManager.GetComponent<NORTETECManager>();
              // Guards a submit with no star chosen; Submit is already disabled then, so this only
              // matters if the click arrives anyway.
              if (mScore < 1)
              {
                  return;
               }
              manager.SubmitScore(mScore);
              // The review flag is stored only after a score has been handed to SubmitScore;
              // closing with Close sets nothing.
              GameEntry.PersistentData.SetReviewFlag(true);
              AnimateClose();
          });
        }

      /// <summary>
      /// Lights stars 1 through index + 1, turns the rest off and stores index + 1 as the score.
      /// For example, index 2 (third star) turns on stars 1–3, turns off 4 and 5, and sets mScore
      /// to 3. Any index outside 0–4 changes no star and no score, but still enables Submit.
      /// </summary>
      private void StarButtonClicked(int index)
      {
            if (index == 0)
            {
                ButtonStar1.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar2.gameObject.transform.Find("Image").gameObject.SetActive(false);
                ButtonStar3.gameObject.transform.Find("Image").gameObject.SetActive(false);
                ButtonStar4.gameObject.transform.Find("Image").gameObject.SetActive(false);
                ButtonStar5.gameObject.transform.Find("Image").gameObject.SetActive(false);
                mScore = 1;
            }
            else if (index == 1)
            {
                ButtonStar1.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar2.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar3.gameObject.transform.Find("Image").gameObject.SetActive(false);
                ButtonStar4.gameObject.transform.Find("Image").gameObject.SetActive(false);
                ButtonStar5.gameObject.transform.Find("Image").gameObject.SetActive(false);
                mScore = 2;
            }
            else if (index == 2)
            {
                ButtonStar1.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar2.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar3.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar4.gameObject.transform.Find("Image").gameObject.SetActive(false);
                ButtonStar5.gameObject.transform.Find("Image").gameObject.SetActive(false);
                mScore = 3;
            }
            else if (index == 3)
            {
                ButtonStar1.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar2.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar3.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar4.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar5.gameObject.transform.Find("Image").gameObject.SetActive(false);
                mScore = 4;
            }
            else if (index == 4)
            {
                ButtonStar1.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar2.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar3.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar4.gameObject.transform.Find("Image").gameObject.SetActive(true);
                ButtonStar5.gameObject.transform.Find("Image").gameObject.SetActive(true);
                mScore = 5;
            }

            // Enabled after any star click, so a score of at least 1 is normally set before Submit
            // can be pressed.
            SubmitButton.interactable = true;
      }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Plays the "Shadow_Out" animation and closes the form when it ends.
        /// </summary>
        private void AnimateClose()
        {
           DG.Tweening.DOTweenAnimation shadow_Out = (from  p in GetComponents<DG.Tweening.DOTweenAnimation>() where p.id == "Shadow_Out" select p).FirstOrDefault();
            // The completion callback is attached before playing, so Close runs once the fade-out
            // finishes rather than cutting it off.
            shadow_Out.tween.OnComplete(() => { Close();  });
             shadow_Out.DOPlayById("Shadow_Out");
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

            // Rewinding every DOTween animation in the hierarchy returns the UI to its start pose,
            // so "Shadow_In" plays from the beginning on the next open.
            DG.Tweening.DOTweenAnimation[] animations = this.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
            foreach (var ani in animations)
            {
                ani.DORewind();
            }
        }
    }
}
