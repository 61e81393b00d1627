/*
 * Moves a worker between its starting x position and Global.DoorXPos, showing a pallet of up to
 * ten burgers filled in proportion to a loading percentage. GoGetPrice plays the "Pallet_Take"
 * tween, and when it finishes, if NeedPrice still exceeds TakenPrice, the worker walks to the door
 * frame by frame and hands itself to Store.QueueWaiter. GobackToDesk adds the amount received to
 * TakenPrice and walks the worker back to orgX. There, either the pallet drop ends the job and
 * resets TakenPrice, or the pallet is cleared and another trip starts. Start must run first, since
 * it fills PalletBurgerList and captures orgX.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
namespace LorleVan
{
    public class Waiter : MonoBehaviour
    {
        [SerializeField]
        GameObject LoadingProgress;
        [SerializeField]
        GameObject BurgerDemand;
        [SerializeField]
        Slider loadingSlider;
        [SerializeField]
        GameObject Pallet;
        [SerializeField]
        ParticleSystem BurgerOutEffect;

        /// <summary>
        /// Holds Pallet's children Burger0 to Burger9 in index order; UpdateLoadingProgress relies
        /// on that order, turning on the first N entries.
        /// </summary>
        List<GameObject> PalletBurgerList;

        public Store Store { get; set; }
        public BigInteger NeedPrice { get; set; }
        public BigInteger TakenPrice { get; private set; }

        bool working;
        /// <summary>
        /// X position captured in Start; GoBackCo walks back to it and then snaps exactly onto it.
        /// </summary>
        float orgX;
        bool showBD;
        /// <summary>
        /// Burger count currently shown, cached so UpdateLoadingProgress only touches objects when
        /// the rounded-up count changes.
        /// </summary>
        int palletBurgerCnt;

        // Use this for initialization
        void Start()
        {
            working = false;
            NeedPrice = 0;
            TakenPrice = 0;
            showBD = false;
            palletBurgerCnt = 0;
            orgX = this.transform.position.x;
            // Negates the bar's x scale, so the progress bar is drawn mirrored.
            LoadingProgress.transform.SetLocalScaleX(-1 * LoadingProgress.transform.localScale.x);

            PalletBurgerList = new List<GameObject>(10);

            for (int i = 0; i < 10; i++)
            {
                string name = string.Format("Burger{0}", i);
                // Transform.Find returns null for a missing child, so the pallet must contain all
                // ten named children or this line throws.
                PalletBurgerList.Add(Pallet.transform.Find(name).gameObject);
            }
        }
        public void SetWorking(bool flag)
        {
            working = flag;
            this.gameObject.SetActive(flag);
        }
        public bool GetWorking()
        {
            return working;
        }

        public void ShowLoadingProgress()
        {
            LoadingProgress.SetActive(true);
            loadingSlider.value = 0;
        }
        public void HideLoadingProgress()
        {
            LoadingProgress.SetActive(false);
        }

        public void UpdateLoadingProgress(float percentage)
        {
            loadingSlider.value = percentage;
            int level = GameEntry.PersistentData.GetResturantLevel(0);
            DRResturant restRow = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow(level);
            // Example: percentage 0.35 with BurgerMax 10 gives 3.5, rounded up to 4, so burgers 0
            // to 3 show; any non-zero percentage shows at least one, and no more than ten can
            // show.
            float pv = percentage * restRow.BurgerMax;
            int current = (int)Math.Ceiling(pv);
            if (current != palletBurgerCnt)
            {
                palletBurgerCnt = current;
                int count = 0;
                foreach (var go in PalletBurgerList)
                {
                    if (count < current)
                    {
                        // Only burgers that were hidden replay "BurgerIn", so visible ones keep
                        // still instead of restarting.
                        if (!go.activeSelf)
                        {
                            go.SetActive(true);
                            go.GetComponent<DOTweenAnimation>().DORestartById("BurgerIn");
                        }
                    }
                    else
                    {
                        go.SetActive(false);
                    }
                    count++;
                }
            }
        }
        public void ShowBurgerDemand()
        {
            // showBD keeps the zoom-in from replaying while already shown; HideBurgerDemand uses
            // the same flag the other way.
            if (!showBD)
            {
                var detailDemandTween = BurgerDemand.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Demand_ZoomIn");

                detailDemandTween.DORestartById("Demand_ZoomIn");
                showBD = true;
            }
        }
        public void HideBurgerDemand()
        {
            if (showBD)
            {
                var detailDemandTween = BurgerDemand.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Demand_ZoomOut");

                detailDemandTween.DORestartById("Demand_ZoomOut");
                showBD = false;
            }
        }
        System.Collections.IEnumerator GetPriceCo()
        {
            int lv = GameEntry.PersistentData.GetResturantLevel(0);
            DRResturant row = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow(lv);
            // Negative x scale turns the worker to face the door; GoBackCo restores it.
            this.transform.localScale = new Vector3(-1, 1, 1);

            Animation anim = this.GetComponent<Animation>();
            anim.PlayQueued("W1_Walk");
            float distance = (Global.DoorXPos - this.transform.position.x);
            // Whole steps of MoveSpeed per frame; e.g. distance 5.5 at speed 2 gives 2 steps
            // ending 1.5 short, which the snap below closes. Zero or negative distance takes no
            // steps.
            int cnt = (int)Mathf.Floor(distance / row.MoveSpeed);

            for (int i = 0; i < cnt; i++)
            {
                this.transform.position += new Vector3(row.MoveSpeed, 0, 0);
                yield return new WaitForEndOfFrame();
            }

            this.transform.position = new Vector3(Global.DoorXPos, this.transform.position.y, this.transform.position.z);
            Store.QueueWaiter(this);
            anim.Stop("W1_Walk");
            anim.PlayQueued("W1_Wait");
            yield return new WaitForEndOfFrame();
            anim.Stop("W1_Wait");
        }

        System.Collections.IEnumerator GoBackCo()
        {
            this.transform.localScale = Vector3.one;
            int lv = GameEntry.PersistentData.GetResturantLevel(0);
            DRResturant row = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow(lv);
            Animation walkAnim = this.GetComponent<Animation>();
            walkAnim.PlayQueued("W1_Walk");
            // May overshoot orgX by up to one step; the position is set exactly to orgX after the
            // wait animation.
            while (this.transform.position.x > orgX)
            {
                this.transform.position -= new Vector3(row.MoveSpeed, 0, 0);
                yield return new WaitForEndOfFrame();
            }
            walkAnim.Stop("W1_Walk");
            walkAnim.PlayQueued("W1_Wait");
            yield return new WaitForEndOfFrame();
            walkAnim.Stop("W1_Wait");
            this.transform.position = new Vector3(orgX, this.transform.position.y, this.transform.position.z);



            // Enough collected ends the job: the drop tween clears the pallet, fires
            // CustomerGotPrice and resets TakenPrice. Otherwise the pallet is emptied and another
            // trip begins.
            if (NeedPrice <= TakenPrice)
            {
                var loadTween = Pallet.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Pallet_Drop");
                // The callback is attached before the restart below, so it runs when this drop
                // finishes.
                loadTween.tween.OnComplete(() =>
                {
                    foreach (var go in PalletBurgerList)
                    {
                        go.SetActive(false);
                        palletBurgerCnt = 0;
                    }

                    BackgroundCommentEvent evt = ReferencePool.Acquire<BackgroundCommentEvent>();
                    evt.EventType = BackgroundEventType.CustomerGotPrice;
                    GameEntry.Event.Fire(this, evt);

                    TakenPrice = 0;
                    BurgerOutEffect.Play();
                });
                loadTween.DORestartById("Pallet_Drop");
            }
            else
            {
                foreach (var go in PalletBurgerList)
                {
                    go.SetActive(false);
                    palletBurgerCnt = 0;
                }
                BurgerOutEffect.Play();
                GoGetPrice();
            }
        }
        /// <summary>
        /// Adds the amount first so GoBackCo compares NeedPrice against the new total.
        /// </summary>
        public void GobackToDesk(BigInteger gotPrice)
        {
            TakenPrice += gotPrice;
            StartCoroutine(GoBackCo());
        }
        public void GoGetPrice()
        {
            var carTween = Pallet.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Pallet_Take");
            // The check waits for the take tween to finish, so a trip only starts while NeedPrice
            // exceeds TakenPrice.
            carTween.tween.OnComplete(() =>
             {
                 if (NeedPrice > TakenPrice)
                 {
                     StartCoroutine(GetPriceCo());
                 }
             });
            carTween.DORestartById("Pallet_Take");
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
