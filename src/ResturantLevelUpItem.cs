/*
 * Fills one panel row comparing a restaurant's current stats with those after a level step. The
 * next-level values come from DRResturant.NextLevel. A zero distance hides every next-value text,
 * arrow and boots label. Otherwise, load capacity, load speed and order speed always show their
 * next values. Move speed and waiter count show a next value only when it rises; otherwise they
 * show a label with the level of their next boost. After all texts are written, the base class's
 * LocalizeAllTexts runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class ResturantLevelUpItem : LocalizationDynItem
    {
        [SerializeField]
        private Text OrderSpeedText;
        [SerializeField]
        private Text NextOrderSpeedText;
        [SerializeField]
        private Image OrderSpeedArrow;

        [SerializeField]
        private Text MoveSpeedText;
        [SerializeField]
        private Text NextMoveSpeedText;
        [SerializeField]
        private Text MoveSpeedBootsText;
        [SerializeField]
        private Image MoveSpeedArrow;

        [SerializeField]
        private Text LoadSpeedText;
        [SerializeField]
        private Text NextLoadSpeedText;
        [SerializeField]
        private Image LoadSpeedArrow;

        [SerializeField]
        private Text LoadCapText;
        [SerializeField]
        private Text NextLoadCapText;
        [SerializeField]
        private Image LoadCapArrow;

        [SerializeField]
        private Text WaiterNumText;
        [SerializeField]
        private Text NextWaiterNumText;
        [SerializeField]
        private Text WaiterNumBootsText;
        [SerializeField]
        private Image WaiterNumArrow;

        // Start is called before the first frame update
        void Start()
        {

        }

        /// <summary>
        /// distance is passed to res.NextLevel to get the compared level; 0 means no comparison.
        /// </summary>
        public void SetResturant(DRResturant res, int  distance)
        {
            // Hides all comparison parts, leaving only the current values written below.
            if (distance == 0)
            {
                MoveSpeedBootsText.gameObject.SetActive(false);
                WaiterNumBootsText.gameObject.SetActive(false);
                LoadCapArrow.gameObject.SetActive(false);
                LoadSpeedArrow.gameObject.SetActive(false);
                MoveSpeedArrow.gameObject.SetActive(false);
                OrderSpeedArrow.gameObject.SetActive(false);
                WaiterNumArrow.gameObject.SetActive(false);
                NextLoadCapText.gameObject.SetActive(false);
                NextLoadSpeedText.gameObject.SetActive(false);
                NextMoveSpeedText.gameObject.SetActive(false);
                NextOrderSpeedText.gameObject.SetActive(false);
                NextWaiterNumText.gameObject.SetActive(false);
            }
            else
            {
                // Load capacity, load speed and order speed texts are set and shown every time,
                // also after a zero-distance call hid them.
                var next = res.NextLevel(distance);
                NextLoadCapText.text = next.LoadCapacity.CustomString();
                NextLoadSpeedText.text = next.LoadSpeed.CustomString();
                NextOrderSpeedText.text = next.OrderSpeed.CustomString();
                NextLoadCapText.gameObject.SetActive(true);
                NextLoadSpeedText.gameObject.SetActive(true);
                NextOrderSpeedText.gameObject.SetActive(true);
                LoadCapArrow.gameObject.SetActive(true);
                LoadSpeedArrow.gameObject.SetActive(true);
                OrderSpeedArrow.gameObject.SetActive(true);

                // The small threshold ignores float noise: 1.50 to 1.50 counts as no rise and
                // shows the boots label, while 1.50 to 1.75 shows "1.75" with two decimals.
                if (next.MoveSpeed - res.MoveSpeed > 0.0001)
                {
                    NextMoveSpeedText.text = string.Format("{0:F2}", next.MoveSpeed);
                    NextMoveSpeedText.gameObject.SetActive(true);
                    MoveSpeedArrow.gameObject.SetActive(true);
                    MoveSpeedBootsText.gameObject.SetActive(false);
                }
                else
                {
                    NextMoveSpeedText.gameObject.SetActive(false);
                    MoveSpeedArrow.gameObject.SetActive(false);
                    MoveSpeedBootsText.gameObject.SetActive(true);
                }

                // A rise must be strict; an equal waiter count shows the boots label instead.
                if (next.ServiceNum > res.ServiceNum)
                {
                    NextWaiterNumText.text = string.Format("{0}", next.ServiceNum);
                    NextWaiterNumText.gameObject.SetActive(true);
                    WaiterNumArrow.gameObject.SetActive(true);
                    WaiterNumBootsText.gameObject.SetActive(false);
                }
                else
                {
                    NextWaiterNumText.gameObject.SetActive(false);
                    WaiterNumArrow.gameObject.SetActive(false);
                    WaiterNumBootsText.gameObject.SetActive(true);
                }

                // The boots texts below only get their wording; whether they show was set above,
                // apart from being hidden when no boost follows.
                var moveSpeedBoots = res.NextMoveSpeedBoots();
                // If there is no next boost level, the boots label is hidden.
                if (moveSpeedBoots != null)
                {
                    MoveSpeedBootsText.text = string.Format("Lv.{0}", moveSpeedBoots.Level);
                }
                else
                {
                    MoveSpeedBootsText.gameObject.SetActive(false);
                }

                var serviceNumBoots = res.NextServiceNumBoots();
                if (serviceNumBoots != null)
                {
                    WaiterNumBootsText.text = string.Format("Lv.{0}", serviceNumBoots.Level);
                }
                else
                {
                    WaiterNumBootsText.gameObject.SetActive(false);
                }
            }

            // Current values are written in every case, including distance 0.
            LoadCapText.text = res.LoadCapacity.CustomString();
            LoadSpeedText.text = res.LoadSpeed.CustomString();
            MoveSpeedText.text = string.Format("{0:F2}", res.MoveSpeed);
            OrderSpeedText.text = res.OrderSpeed.CustomString();
            WaiterNumText.text = string.Format("{0}", res.ServiceNum);
            // Runs after every value is written and passes all child Text components, inactive
            // ones included, to LocalizeFormatHelper.
            LocalizeAllTexts();
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
