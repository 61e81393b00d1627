/*
 * Fills one row of a burger upgrade panel with the current price, making time, transport speed and
 * outlet count, plus an optional preview of a later level. SetBurger always writes the current
 * values from the given row. When distance is nonzero, it also fetches the row from
 * NextLevel(distance) and shows each improved stat with its next value and an arrow. A stat that
 * does not improve shows a "Lv.N" boots text instead. The method ends with LocalizeAllTexts from
 * LocalizationDynItem, so it should be called after the row is ready and every time the shown
 * burger changes.
 */
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Localization;
using GameFramework.Resource;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    /// <summary>
    /// A panel row that only displays values: it keeps no state of its own, and every call to
    /// SetBurger sets all the shown texts and the visibility of every preview object again.
    /// </summary>
    public class BurgerLevelUpItem : LocalizationDynItem
    {
        /// <summary>
        /// Set in the Inspector. Each stat has a current text, a next-value text and an arrow.
        /// Making time, transport speed and outlets also have a boots text, but price has none.
        /// </summary>
        [SerializeField]
        private Text PriceText;
        [SerializeField]
        private Text NextPriceText;
        [SerializeField]
        private Image PriceArrow;
        [SerializeField]
        private Text MakingTimeText;
        [SerializeField]
        private Text NextMakingTimeText;
        [SerializeField]
        private Image MakingTimeArrow;
        [SerializeField]
        private Text MakingTimeBootsText;
        [SerializeField]
        private Text TransSpeedText;
        [SerializeField]
        private Text NextTransSpeedText;
        [SerializeField]
        private Image TransSpeedArrow;
        [SerializeField]
        private Text TransSpeedBootsText;
        [SerializeField]
        private Text OutletCountText;
        [SerializeField]
        private Text NextOutletCountText;
        [SerializeField]
        private Image OutletArrow;
        [SerializeField]
        private Text OutletBootsText;

        // Start is called before the first frame update
        void Start()
        {

        }
        /// <summary>
        /// A distance of 0 means "no preview", so only the current values are visible. Any other
        /// value shows the preview from the row returned by NextLevel(distance), and that row is
        /// dereferenced without a null check.
        /// </summary>
        public void SetBurger(DRBurger burger,int distance)
        {
            // Every preview object is hidden here, because a component reused from an earlier call
            // with a nonzero distance may still have them active.
            if (distance == 0)
            {
                MakingTimeBootsText.gameObject.SetActive(false);
                OutletBootsText.gameObject.SetActive(false);
                TransSpeedBootsText.gameObject.SetActive(false);
                MakingTimeArrow.gameObject.SetActive(false);
                OutletArrow.gameObject.SetActive(false);
                PriceArrow.gameObject.SetActive(false);
                TransSpeedArrow.gameObject.SetActive(false);
                NextPriceText.gameObject.SetActive(false);
                NextMakingTimeText.gameObject.SetActive(false);
                NextTransSpeedText.gameObject.SetActive(false);
                NextOutletCountText.gameObject.SetActive(false);
            }
            else
            {
                // Price is always previewed when distance is nonzero, with no comparison, unlike
                // the three stats below.
                DRBurger next = burger.NextLevel(distance);
                NextPriceText.text = next.Price.CustomString();
                NextPriceText.gameObject.SetActive(true);
                PriceArrow.gameObject.SetActive(true);
                // A shorter making time counts as an improvement. The 0.0001 tolerance keeps equal
                // float values from counting. For example, 3.00 then 2.75 gives a difference of
                // 0.25, so "2.75" is shown, but 2.50 then 2.50 shows the boots text.
                if (burger.MakingTime - next.MakingTime > 0.0001f)
                {
                    NextMakingTimeText.gameObject.SetActive(true);
                    NextMakingTimeText.text = string.Format("{0:F2}", next.MakingTime);
                    MakingTimeArrow.gameObject.SetActive(true);
                    MakingTimeBootsText.gameObject.SetActive(false);
                }
                else
                {
                    NextMakingTimeText.gameObject.SetActive(false);
                    MakingTimeArrow.gameObject.SetActive(false);
                    MakingTimeBootsText.gameObject.SetActive(true);
                }
                // For transport speed the comparison is reversed: only a higher next value counts
                // as an improvement, again with a 0.0001 margin.
                if (next.TransSpeed - burger.TransSpeed > 0.0001f)
                {
                    NextTransSpeedText.text = string.Format("{0}", next.TransSpeed);
                    NextTransSpeedText.gameObject.SetActive(true);
                    TransSpeedArrow.gameObject.SetActive(true);
                    TransSpeedBootsText.gameObject.SetActive(false);
                }
                else
                {
                    NextTransSpeedText.gameObject.SetActive(false);
                    TransSpeedArrow.gameObject.SetActive(false);
                    TransSpeedBootsText.gameObject.SetActive(true);
                }
                // Outlet count is a plain integer comparison with no tolerance. For example, 2
                // then 3 shows "3", and 3 then 3 shows the boots text.
                if (next.ConcurrentCount > burger.ConcurrentCount)
                {
                    NextOutletCountText.text = string.Format("{0}", next.ConcurrentCount);
                    NextOutletCountText.gameObject.SetActive(true);
                    OutletArrow.gameObject.SetActive(true);
                    OutletBootsText.gameObject.SetActive(false);
                }
                else
                {
                    NextOutletCountText.gameObject.SetActive(false);
                    OutletArrow.gameObject.SetActive(false);
                    OutletBootsText.gameObject.SetActive(true);
                }
                // A stat that does not improve at the previewed level shows its boots text
                // instead, formatted from the row returned here, e.g. "Lv.15"; with no such row
                // later, the boots text is hidden.
                DRBurger makingTimeBoots = burger.NextMakingTimeBoots();
                // Only the text is set here and the object is never activated again. In the branch
                // where the stat improves, the boots text was already hidden above, so it stays
                // hidden whatever this lookup returns.
                if(makingTimeBoots != null)
                {
                    MakingTimeBootsText.text = string.Format("Lv.{0}", makingTimeBoots.Level);
                }
                else
                {
                    MakingTimeBootsText.gameObject.SetActive(false);
                }
                DRBurger transSpeedBoots = burger.NextTransSpeedBoots();
                if (transSpeedBoots != null)
                {
                    TransSpeedBootsText.text = string.Format("Lv.{0}", transSpeedBoots.Level);
                }
                else
                {
                    TransSpeedBootsText.gameObject.SetActive(false);
                }
                DRBurger outletBoots = burger.NextOutletBoots();
                if (outletBoots != null)
                {
                    OutletBootsText.text = string.Format("Lv.{0}", outletBoots.Level);
                }
                else
                {
                    OutletBootsText.gameObject.SetActive(false);
                }
            }
            // The current values are written after the preview in both branches. Making time is
            // fixed to two decimals, while transport speed and outlet count use default
            // formatting.
            PriceText.text = burger.Price.CustomString();
            MakingTimeText.text = string.Format("{0:F2}", burger.MakingTime);
            TransSpeedText.text = string.Format("{0}", burger.TransSpeed);
            OutletCountText.text = string.Format("{0}", burger.ConcurrentCount);

            //set localization
            LocalizeAllTexts();
        }
        // Update is called once per frame
        void Update()
        {

        }
    }

}
