/*
 * One ingredient outlet in an OutletGroup, which it joins on Start. ProduceABurger asks the entity
 * system to show one resource per material, tagged with this outlet's instance id.
 * OnBurgerResShown collects the resources as they arrive, stacks their sorting order in recipe
 * order, then calls DropResIn on the group. DoOutAnimation slides the outlet out once, and only
 * outlets whose PosIndex is below the row's ConcurrentCount produce or animate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameFramework.Entity;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class Outlet : MonoBehaviour
    {
        /// <summary>
        /// This outlet's place in the group; it is compared with ConcurrentCount, so only the first
        /// N outlets work.
        /// </summary>
        [SerializeField]
        private int PosIndex;

        private DRBurger burger;
        List<HamBurgResourceBase> burgerRes;
        /// <summary>
        /// Shown resources are keyed by ResourceTypeId until all have arrived, so the order they
        /// arrive in doesn't matter.
        /// </summary>
        Dictionary<int, HamBurgResourceBase> sortingRes;
        int burgerId;
        /// <summary>
        /// Set when the out tween completes; it keeps the out animation from playing again.
        /// </summary>
        bool outFalg;
        List<int> curMatIds;

        void Start()
        {
            burgerRes = new List<HamBurgResourceBase>(6);
            sortingRes = new Dictionary<int, HamBurgResourceBase>(6);
            burgerId = 0;
            outFalg = false;
            curMatIds = new List<int>(10);
            var parent = transform.parent.GetComponent<OutletGroup>();
            parent.JoinGroup(this);
        }

        private void OnEnable()
        {
            //Sub Events
            GameEntry.Event.Subscribe(BurgerResShownEvent.EventId, OnBurgerResShown);
        }

        private void OnDisable()
        {
            //UnSub Events
            GameEntry.Event.Unsubscribe(BurgerResShownEvent.EventId, OnBurgerResShown);
        }


        public void DoOutAnimation()
        {
            burger = GetDRBurger();
            if (!outFalg && PosIndex < burger.ConcurrentCount)
            {
                StartCoroutine(OutAnimationCo());
            }
        }

        IEnumerator OutAnimationCo()
        {
            yield return new WaitForSeconds(0.5f);
            // OnComplete is hooked before playing, so outFalg is set only when the slide finishes.
            var anim = GetComponents<DOTweenAnimation>().LastOrDefault(p => p.id == "Outlet_out");
            anim.tween.OnComplete(() =>
            {
                outFalg = true;
            });
            anim.DOPlayById("Outlet_out");
        }

        public float DropDuration()
        {
            // Making time is split evenly over the stacked resources; a MakingTime of 3 with 6
            // resources gives 0.5 each.
            return burger.MakingTime / burgerRes.Count;
        }

        public void SetBurgerId(int id)
        {
            burgerId = id;
            DoOutAnimation();
        }

        void OnBurgerResShown(object sender, GameEventArgs e)
        {
            var data = (BurgerResShownEvent)e;
            // The event goes to every outlet; the parent id set in ProduceABurger picks out this
            // one.
            if (data.ParentId == GetInstanceID())
            {
                var res = (HamBurgResourceBase)sender;
                // Dictionary.Add throws on a repeated key, so each ResourceTypeId may appear only
                // once per burger.
                sortingRes.Add(res.ResourceTypeId, res);
                if (sortingRes.Count == curMatIds.Count)
                {
                    // Sorting order follows curMatIds, not arrival order: the first material gets
                    // 1 and the next gets 2, so later materials draw on top.
                    foreach (var id in curMatIds)
                    {
                        var r = sortingRes[id];
                        SpriteRenderer sr = r.GetComponent<SpriteRenderer>();
                        sr.sortingOrder = burgerRes.Count + 1;
                        burgerRes.Add(r);
                    }
                    StartCoroutine(NotifyDrop());
                }
            }
        }

        IEnumerator NotifyDrop()
        {
            yield return new WaitForSeconds(0.02f);
            OutletGroup group = transform.parent.GetComponent<OutletGroup>();
            group.DropResIn();
        }

        public int GetPosIndex()
        {
            return PosIndex;
        }

        public List<HamBurgResourceBase> GetBurgerResources()
        {
            return burgerRes;
        }

        public void ProduceABurger()
        {
            // Clears the previous burger's state first, because OnBurgerResShown compares counts
            // against these collections.
            burgerRes.Clear();
            sortingRes.Clear();
            curMatIds.Clear();

            burger = GetDRBurger();
            if (PosIndex < burger.ConcurrentCount)
            {
                var ids = burger.MaterailIds;
                curMatIds.AddRange(ids);

                List<DRMaterail> materials = new List<DRMaterail>();

                foreach (var id in ids)
                {
                    var mat = GameEntry.DataTable.GetDataTable<DRMaterail>().GetDataRow(id);
                    materials.Add(mat);
                }

                foreach (var mat in materials)
                {
                    var serialId = GameEntry.Entity.GenerateSerialId();
                    HamburgResourceDataBase resourceData = new HamburgResourceDataBase(serialId, mat.Id, GetInstanceID());
                    resourceData.Position = transform.position;

                    GameEntry.Entity.ShowHamburgResource(resourceData);
                }

            }
        }

        public DRBurger GetDRBurger()
        {
            // The level is read for burger 101 when burgerId is not positive, while the row match
            // uses burgerId with the current scene id.
            var level = GameEntry.PersistentData.GetBurgerLevel(burgerId > 0 ? burgerId : 101);
            var sid = GameEntry.PersistentData.GetCurrentLevel();
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRow(p => p.Level == level && p.SceneId == sid && p.BurgerType == burgerId);
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}
