/*
 * Controls one pooled customer entity: it sets the customer up on show, walks it along x, shows an
 * order progress bar, and keeps its sprite sorting order in line with the waiter it stands at.
 * OnShow reads the CustomerData user data and looks up the DRCustomer row and the junior customer
 * value for the player's level. It then either plays the VIP entrance tween or places a normal
 * customer at x = -7 with a positive x scale. MoveToPosition and GoHome both run WalkToCo, which
 * fires a CustomerEvent: Ready on reaching the buy point, or GoHome at the end of the way out.
 * OnHide rewinds tweens, restores the position and removes any sorting shift, so the entity can be
 * shown again.
 */
using DG.Tweening;
using GameFramework.Event;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class Customer : Entity
    {
        public bool IsVip { get; private set; }

        public int WaiterIndex { get; private set; }
        public DRCustomer DRCustomer { get; private set; }
        public float BuyPointX { get; set; }

        GameObject ProgressObject;
        Slider ProgressSlider;
        float Speed;
        GameObject burgerPanel;
        Vector3 orgPos;
        bool uping;
        Coroutine moveCoroutine;
        // The sorting shift SetOrder and ResetOrder have applied since the show; OnHide takes it off.
        int orderShift;

        /// <summary>
        /// Starts as the junior customer value for the player's level on each show, and can be
        /// replaced through SetNeedPrice.
        /// </summary>
        BigInteger needPrice;

        /// <summary>
        /// For a non-VIP customer, each call adds another SetOrder shift, which is tracked in
        /// orderShift.
        /// </summary>
        public void SetWaiterIndex(int index)
        {
            WaiterIndex = index;

            if(IsVip == false)
            {
                SetOrder();
            }
        }

        public BigInteger GetNeedPrice()
        {
            return needPrice;
        }

        public void SetNeedPrice(BigInteger n)
        {
            if(n != needPrice)
            {
                needPrice = n;
            }
        }

        void PlayWalk(float distance, float duration)
        {
            Animation animation = gameObject.GetComponent<Animation>();

            // Clip speed follows walking speed: 5 units in 2 seconds gives 2.5 units per second
            // and a speed of 2. It is applied to every state, not only the walk clip.
            var s = distance / duration;
            foreach(AnimationState anim in animation)
            {
                anim.speed = s / 1.25f;
            }

            animation.PlayQueued(DRCustomer.MoveAnim);
        }

        /// <summary>
        /// Stops the walk, queues the StandBy clip, lets it run until the end of the frame, then
        /// stops all animation again.
        /// </summary>
        IEnumerator RewindWalk()
        {
            Animation anim = gameObject.GetComponent<Animation>();

            anim.Stop();
            anim.PlayQueued(DRCustomer.StandBy);

            yield return new WaitForEndOfFrame();

            anim.Stop();
        }

        void StopWalk()
        {
            Animation animation = gameObject.GetComponent<Animation>();
            if (animation.IsPlaying(DRCustomer.MoveAnim))
            {
                StartCoroutine(RewindWalk());
            }           
        }

        IEnumerator WalkToCo(float targetX, float duration, bool gohome)
        {
            // A short pause comes before each walk starts; a MoveToPosition call in that window
            // stops this run before it moves.
            yield return new WaitForSeconds(0.1f);

            float time = 0;
            // Local start point, separate from the orgPos field that OnHide uses.
            Vector3 orgPos = transform.position;

            PlayWalk(Mathf.Abs(orgPos.x - targetX), duration);

            while (time < duration)
            {
                time += Time.deltaTime;
                // time / duration runs from 0 to 1, and Lerp clamps anything past 1, so the last
                // frame never overshoots and the line after the loop snaps exactly to targetX.
                // With a duration of 0 the loop is skipped and the customer jumps straight there.
                float newX = Mathf.Lerp(orgPos.x, targetX, time / duration);
                transform.position = new Vector3(newX, transform.position.y, transform.position.z);

                yield return new WaitForEndOfFrame();
            }

            transform.position = new Vector3(targetX, transform.position.y, transform.position.z);

            CustomerEvent args = GameFramework.ReferencePool.Acquire<CustomerEvent>();

            StopWalk();

            if (gohome)
            {              
                args.EventType = CustomerEvent.CustomerEventType.GoHome;
                GameEntry.Event.Fire(this, args);
            }
            else
            {
                // Moves that stop short of BuyPointX fire nothing; only reaching or passing it
                // makes the customer Ready.
                if(targetX >= BuyPointX)
                {
                    args.EventType = CustomerEvent.CustomerEventType.Ready;
                    GameEntry.Event.Fire(this, args);
                }
            }            
        }

        public void MoveToPosition(Vector2 pos, float duration)
        {
            // Y changes at once; only x is walked.
            transform.position = new Vector3(transform.position.x, pos.y, transform.position.z);

            // Stopping the previous walk keeps two coroutines from writing x at the same time.
            if(moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }

            moveCoroutine = StartCoroutine(WalkToCo(pos.x, duration, false));
        }

        public void GoHome(float duration)
        {
            // Flipping the x scale turns the sprite around to walk back toward x = -7, where
            // normal customers appear.
            transform.SetLocalScaleX(transform.localScale.x * -1);

            if (IsVip == false)
            {
                ResetOrder();
            }

            // This coroutine is not stored in moveCoroutine, so a later MoveToPosition does not
            // stop it.
            StartCoroutine(WalkToCo(-7f, duration, true));
        }

        public void ShowProgress()
        {
            ProgressObject.SetActive(true);
            ProgressSlider.value = 0f;
        }

        public void UpdateProgress(float v)
        {
            ProgressSlider.value = v;
        }

        public void HideProgress()
        {
            ProgressObject.SetActive(false);
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            burgerPanel = null;

            ProgressObject = transform.Find("LoadingProgress").gameObject;
            ProgressSlider = ProgressObject.GetComponentInChildren<Slider>();

            CustomerData cusData = (CustomerData)userData;
            DRCustomer = GameEntry.DataTable.GetDataTable<DRCustomer>().GetDataRow(cusData.DRCustomerId);

            int playerLevel = GameEntry.PersistentData.GetPlayerLevel();
            DRPlayerLevel drPlayerLevel = GameEntry.DataTable.GetDataTable<DRPlayerLevel>().GetDataRow(playerLevel);
            needPrice = drPlayerLevel.JuniorCustomerValue;

            Speed = 0.02f;

            DRParam drParam = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Customer_Movement");
            if(drParam != null)
            {
                Speed = float.Parse(drParam.Value);
            }

            IsVip = cusData.IsVip;

            if (IsVip)
            {
                // orgPos is set when the VIP_In tween completes, giving OnHide the position to
                // return to.
                var tween = this.GetComponent<DOTweenAnimation>();
                tween.tween.OnComplete(() =>
                {
                    orgPos = transform.position;
                });

                tween.DOPlayById("VIP_In");

                Animation animation = this.GetComponent<Animation>();
                // Each clip is sampled at time 0 and then disabled, so the pose comes from
                // sampling and no clip is left running.
                foreach (AnimationState state in animation)
                {
                    animation.Play(state.name);
                    state.time = 0f;
                    state.enabled = true;
                    animation.Sample();
                    state.enabled = false;
                }                
            }
            else
            {
                transform.position = new Vector3(-7, transform.position.y, transform.position.z);
                transform.SetLocalScaleX(Mathf.Abs(transform.localScale.x));
            }

            // Attaches this entity under the parent entity given in CustomerData.
            GameEntry.Entity.AttachEntity(Id, cusData.ParentId);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        void SetOrder()
        {
            SpriteRenderer[] spites = GetComponentsInChildren<SpriteRenderer>(true);

            // Waiter 0 draws in front (+10) and waiter 1 behind (-20). ResetOrder takes 10 more
            // off, and OnHide takes off what is left, so both return to their start values.
            if (WaiterIndex == 0)
            {
                foreach (var item in spites)
                {
                    item.sortingOrder += 10;
                }
                orderShift += 10;
            }
            else if (WaiterIndex == 1)
            {
                foreach (var item in spites)
                {
                    item.sortingOrder -= 20;
                }
                orderShift -= 20;
            }
        }

        void ResetOrder()
        {
            SpriteRenderer[] spites = GetComponentsInChildren<SpriteRenderer>(true);

            foreach (var item in spites)
            {
                item.sortingOrder -= 10;
            }
            orderShift -= 10;
        }

        protected override void OnHide(object userData)
        {
            base.OnHide(userData);

            // Pausing and rewinding every child tween returns each one to its start, so the VIP
            // entrance can play again on the next show.
            DOTweenAnimation[] tweens = GetComponentsInChildren<DOTweenAnimation>();
            foreach (DOTweenAnimation tween in tweens)
            {
                tween.DOPause();
                tween.DORewind();
            }

            transform.position = orgPos;

            SpriteRenderer[] spites = GetComponentsInChildren<SpriteRenderer>(true);
            // Balances what SetOrder and ResetOrder applied (-30 for waiter 1 after going home,
            // none for a VIP), so the pooled entity reuses its original sorting.
            if (orderShift != 0)
            {
                foreach (var item in spites)
                {
                    item.sortingOrder -= orderShift;
                }
            }
            orderShift = 0;
        }
    }
}
