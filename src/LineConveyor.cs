/*
 * Drives one production line's belt. Start builds five sprite holders, QueueBurger parks a
 * burger's ingredient objects in one holder, and StartMovingWithBurger sets the belt running over
 * every filled holder. Each FixedUpdate scrolls the belt texture and advances those holders. Past
 * the pack point a holder swaps its ingredients for one packaged sprite, and past the box it
 * glides into BurgerBox. Once all holders are past the box, the belt stops and fires an idle event
 * carrying the instance id given at start, while status lights, text and the level label track the
 * burger row and level-up events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LorleVan
{
    public class LineConveyor : ConveyorBase
    {
        [SerializeField]
        GameObject PackObject;
        [SerializeField]
        BurgerBox BurgerBox;
        [SerializeField]
        GameObject RedLight;
        [SerializeField]
        GameObject GreenLight;
        [SerializeField]
        TextMesh StatusText;
        [SerializeField]
        Text LevelText;
        [SerializeField]
        Button LevelButton;
        [SerializeField]
        DOTweenAnimation PackingLeftMakingAnim;

        /// <summary>
        /// Gates FixedUpdate; StartMovingWithBurger sets it, and it is cleared once every holder
        /// has passed the box.
        /// </summary>
        bool moving;
        Vector3 tagPos;
        DRBurger burger;
        /// <summary>
        /// Fixed pool of five holders; QueueBurger indexes straight into it, so its index must be 0
        /// to 4.
        /// </summary>
        List<BurgerCont> Conts;
        /// <summary>
        /// Holders still travelling in the current run; FixedUpdate removes each one after it
        /// starts dropping into the box.
        /// </summary>
        List<BurgerCont> AvaliableConts;
        /// <summary>
        /// Id passed to StartMovingWithBurger and echoed back in the idle event.
        /// </summary>
        int ogInstanceId;

        float packWidth;
        Color stopColor;
        Color workingColor;

        float curGlowStrength;
        Material defaultMat;

        protected override void Start()
        {
            moving = false;
            // Each holder gets its own SpriteRenderer on the Burger sorting layer so the packaged
            // sprite can later be drawn on it; holders start at the conveyor's local origin.
            Conts = new List<BurgerCont>(5);
            for (int i = 0; i < 5; i++)
            {
                var go = new GameObject();
                go.transform.parent = transform;
                go.AddComponent<SpriteRenderer>();
                go.GetComponent<SpriteRenderer>().sortingLayerName = "Burger";
                go.transform.localPosition = Vector3.zero;
                Conts.Add(new BurgerCont { ContObject = go });
            }
            // Default speed before base.Start runs; InitBurgerId, StartMovingWithBurger and
            // level-up events replace it with the row's TransSpeed.
            Speed = 0.15f;
            base.Start();
            packWidth = PackObject.GetComponent<SpriteRenderer>().size.x;

            ColorUtility.TryParseHtmlString("#E74040", out stopColor);
            ColorUtility.TryParseHtmlString("#3DDA74", out workingColor);

            ResetWorkingStatus();

            // Drops any listeners already attached so only this handler runs. The click relies on
            // burger being set by InitBurgerId or StartMovingWithBurger, and it reads the level at
            // click time so the form gets the row for the current level.
            LevelButton.onClick.RemoveAllListeners();
            LevelButton.onClick.AddListener(() =>
            {
                var level = GameEntry.PersistentData.GetBurgerLevel(burger.BurgerType);
                var drBurger = GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRow(p => p.Level == level && p.BurgerType == burger.BurgerType);
                GameEntry.UI.OpenUIForm(UIFormId.BurgerForm, drBurger);
            });
        }

        private void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable so a disabled conveyor receives no level-up
            // events.
            GameEntry.Event.Subscribe(BurgerLevelUpEvent.EventId, OnBurgerLevelUp);
        }

        private void OnDisable()
        {
            GameEntry.Event.Unsubscribe(BurgerLevelUpEvent.EventId, OnBurgerLevelUp);
        }

        public void InitBurgerId(int burgerId)
        {
            var level = GameEntry.PersistentData.GetBurgerLevel(burgerId);
            // Row for this type at the persisted level; BurgerBox is given the same row so both
            // agree.
            burger = GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRow(p => p.BurgerType == burgerId && p.Level == level);
            BurgerBox.DRBurger = burger;
            UpdateLevelText();
            Speed = burger.TransSpeed;
        }

        void ResetWorkingStatus()
        {
            RedLight.SetActive(true);
            GreenLight.SetActive(false);
            StatusText.text = LocalizeFormatHelper.GetLocalizedString("workstation_stop_textoff");
            StatusText.color = stopColor;
        }

        public void ChangeToWorkingStatus()
        {
            RedLight.SetActive(false);
            GreenLight.SetActive(true);
            StatusText.text = LocalizeFormatHelper.GetLocalizedString("workstation_active_texton");
            StatusText.color = workingColor;
        }

        /// <summary>
        /// Relabels the status in the current language, keeping the belt's state.
        /// </summary>
        public void ChangeLanguage()
        {
            // GreenLight's active flag stands for the current status, so the matching method
            // reruns just to refresh the localized text.
            if (GreenLight.activeSelf)
            {
                ChangeToWorkingStatus();
            }
            else
            {
                ResetWorkingStatus();
            }
        }

        void UpdateLevelText()
        {
            var level = GameEntry.PersistentData.GetBurgerLevel(burger.BurgerType);
            LevelText.text = $"Lv.{level}";
        }

        public void StartMovingWithBurger(DRBurger dRBurger, int instanceId)
        {
            burger = dRBurger;
            BurgerBox.DRBurger = burger;
            moving = true;
            Speed = burger.TransSpeed;
            ogInstanceId = instanceId;
            // Only holders that QueueBurger filled, meaning those with child objects, join this
            // run.
            AvaliableConts = Conts.FindAll(p => p.ContObject.transform.childCount > 0);
            foreach (var cont in AvaliableConts)
            {
                // Each holder turns golden independently. With Golden 0.1, a draw of 0.07 passes
                // and 0.42 does not, so about one holder in ten turns golden.
                var rnd = Random.Range(0f, 1f);
                if (rnd <= burger.Golden)
                {
                    cont.ChangeToGolden();
                }
            }
        }

        public void QueueBurger(float xPos, List<HamBurgResourceBase> res, int index)
        {
            // Moves the holder to xPos on the belt's y while keeping its own z, then parents the
            // ingredient objects under it so they travel with it.
            Conts[index].ContObject.transform.position = new Vector3(xPos, transform.position.y, Conts[index].ContObject.transform.position.z);
            foreach (var r in res)
            {
                r.transform.SetParent(Conts[index].ContObject.transform);
            }
        }

        void OnDestroy()
        {
            foreach (var cont in Conts)
            {
                cont.DestroyContChildren();
            }
        }

        void OnBurgerLevelUp(object sender, GameEventArgs e)
        {
            var data = (BurgerLevelUpEvent)e;
            // Level-up events for other burger types are ignored.
            if (data.Burger.BurgerType == burger.BurgerType)
            {
                Speed = data.Burger.TransSpeed;
                UpdateLevelText();
            }
        }

        void TextureAnimate()
        {
            var renderer = GetComponent<SpriteRenderer>();
            // Scroll per fixed step is Speed / 0.6; for example, a Speed of 0.15 moves the offset
            // 0.25 UV. Reading renderer.material gives this renderer its own material instance, so
            // the shared material doesn't scroll.
            var delta = Speed / 0.6f;
            renderer.material.mainTextureOffset -= new Vector2(delta, 0);
        }

        public int MakingFlag()
        {
            return 0;
        }

        void HidePackingBurger(BurgerCont bc)
        {
            bc.ContObject.GetComponent<SpriteRenderer>().sprite = null;
            // ShowBurger reads IsGolden before ResetGolden clears it, so this order decides
            // whether the box shows a golden burger.
            BurgerBox.ShowBurger(bc.IsGolden);
            bc.ResetGolden();
        }

        public void UnlockBox()
        {
            BurgerBox.UnlockBox();
        }

        void ChangeToPackaged(GameObject go)
        {
            ItemResourceHelper.SharedInstance().LoadPackagedBurger(sp =>
            {
                // FixedUpdate calls this on every step once a holder is past the pack point;
                // comparing sprites makes the 0.2 lift and the making animation happen only the
                // first time.
                if (go.GetComponent<SpriteRenderer>().sprite != sp)
                {
                    go.GetComponent<SpriteRenderer>().sprite = sp;
                    go.transform.position += new Vector3(0f, 0.2f, 0f);
                    PackingLeftMakingAnim.DORestartById("Burger_Making");
                }
            });
        }

        IEnumerator DropToBoxCo(BurgerCont bc, float duration)
        {
            var time = 0f;
            var orgPos = bc.ContObject.transform.position;
            while (time < duration)
            {
                time += Time.deltaTime;
                // Lerp clamps t, so the last frame's t above 1 lands exactly on the box; 0.5 s at
                // about 0.016 s a frame takes roughly 31 frames.
                bc.ContObject.transform.position = Vector3.Lerp(orgPos, BurgerBox.transform.position, time / duration);
                yield return new WaitForEndOfFrame();
            }
            HidePackingBurger(bc);
        }

        void FixedUpdate()
        {

            if (moving)
            {
                TextureAnimate();
                BurgerCont droppedCont = null;
                foreach (var cont in AvaliableConts)
                {
                    // Holders already past the box are skipped, so each drop coroutine starts
                    // once.
                    if (cont.ObjPosX <= BurgerBox.transform.position.x)
                    {

                        cont.AddObjPosX(Speed);

                        if (cont.ObjPosX > PackObject.transform.position.x && cont.ContObject.GetComponent<SpriteRenderer>() != null)
                        {
                            ChangeToPackaged(cont.ContObject);
                            // The raw ingredient children go once the packaged sprite has been
                            // requested.
                            cont.DestroyContChildren();
                        }


                        if (cont.ObjPosX > BurgerBox.transform.position.x)
                        {
                            StartCoroutine(DropToBoxCo(cont, 0.5f));
                            droppedCont = cont;
                        }
                    }
                }
                // Min is taken before the dropped holder is removed, so a holder that crossed on
                // this step still counts. With the box at x=5 and holders at 5.1 and 6, the min of
                // 5.1 exceeds 5 and the belt stops.
                var objPosxMin = AvaliableConts.Min(p => p.ObjPosX);
                if (objPosxMin > BurgerBox.transform.position.x)
                {
                    moving = false;

                    var idleEvent = GameFramework.ReferencePool.Acquire<LineConveyorIdleEvent>();
                    idleEvent.InstanceId = ogInstanceId;

                    GameEntry.Event.Fire(this, idleEvent);

                    // The status stays "working" when persistent data records a manager for this
                    // burger type; otherwise the lights return to stop.
                    if (!GameEntry.PersistentData.HasBurgerManager(burger.BurgerType))
                    {
                        ResetWorkingStatus();
                    }
                }

                // Removal waits until after the loop because changing a List during foreach
                // throws.
                if (droppedCont != null)
                {
                    AvaliableConts.Remove(droppedCont);
                }
            }
        }
    }
}
