/*
 * Fills one row of an elevator upgrade panel with current storage, load speed and move speed. When
 * distance is nonzero, it adds a preview from the row that NextLevel(distance) returns. Storage
 * and load speed previews are shown without any comparison. Move speed is compared with a small
 * tolerance, and when it does not rise a "Lv.N" boots text takes its place. Move speed is
 * displayed through the Trans* fields, and LocalizeAllTexts from LocalizationDynItem runs last.
 */
using GameFramework;
using GameFramework.DataTable;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    /// <summary>
    /// Holds no state between calls: each SetElevator call sets all texts and the visibility of all
    /// preview objects again.
    /// </summary>
    public class ElevatorLevelUpItem : LocalizationDynItem
    {
        /// <summary>
        /// Set in the Inspector. Only move speed, shown through TransText, NextTransText and
        /// TransArrow, has a boots text. SpeedArrow belongs to the load speed preview.
        /// </summary>
        [SerializeField]
        private Text StorageText;
        [SerializeField]
        private Text NextStorageText;
        [SerializeField]
        private Image StorageArrow;
        [SerializeField]
        private Text LoadSpeedText;
        [SerializeField]
        private Text NextSpeedText;
        [SerializeField]
        private Text MoveSpeedBootsText;
        [SerializeField]
        private Image SpeedArrow;
        [SerializeField]
        private Text TransText;
        [SerializeField]
        private Text NextTransText;
        [SerializeField]
        private Image TransArrow;

        // Start is called before the first frame update
        void Start()
        {

        }
        /// <summary>
        /// Passing a distance of 0 hides the preview. Any other distance dereferences the row from
        /// NextLevel(distance) without a null check.
        /// </summary>
        public void SetElevator(DRElevator elevator,int distance)
        {
            if (distance == 0)
            {
                // Everything that only belongs to a preview is hidden, so a reused row does not
                // keep arrows or next values from an earlier call.
                StorageArrow.gameObject.SetActive(false);
                SpeedArrow.gameObject.SetActive(false);
                TransArrow.gameObject.SetActive(false);
                NextSpeedText.gameObject.SetActive(false);
                NextStorageText.gameObject.SetActive(false);
                NextTransText.gameObject.SetActive(false);
                MoveSpeedBootsText.gameObject.SetActive(false);
            }
            else
            {
                DRElevator next = elevator.NextLevel(distance);
                NextStorageText.text = next.Storage.CustomString();
                NextSpeedText.text = next.LoadSpeed.CustomString();
                NextStorageText.gameObject.SetActive(true);
                NextSpeedText.gameObject.SetActive(true);
                StorageArrow.gameObject.SetActive(true);
                SpeedArrow.gameObject.SetActive(true);
                // A higher move speed counts as an improvement, and the 0.0001 margin keeps equal
                // values from counting. For example, 1.50 then 1.75 shows "1.75" with the arrow.
                if(next.MoveSpeed - elevator.MoveSpeed > 0.0001)
                {
                    NextTransText.gameObject.SetActive(true);
                    NextTransText.text = string.Format("{0:F2}", next.MoveSpeed);
                    TransArrow.gameObject.SetActive(true);
                    MoveSpeedBootsText.gameObject.SetActive(false);
                }
                else
                {
                    NextTransText.gameObject.SetActive(false);
                    TransArrow.gameObject.SetActive(false);
                    MoveSpeedBootsText.gameObject.SetActive(true);
                }
                // The boots text shows "Lv.N" for the elevator row returned here, and is hidden
                // when there is none.
                DRElevator moveSpeedBoots = elevator.NextMoveSpeedBoots();
                // Setting the text never activates the object. If move speed improved, the boots
                // text was hidden just above and stays hidden even when a row is found.
                if (moveSpeedBoots != null)
                {
                    MoveSpeedBootsText.text = string.Format("Lv.{0}", moveSpeedBoots.Level);
                }
                else
                {
                    MoveSpeedBootsText.gameObject.SetActive(false);
                }
            }
            // The current values are written after the preview in both branches. Move speed is
            // fixed to two decimals.
            StorageText.text = elevator.Storage.CustomString();
            LoadSpeedText.text = elevator.LoadSpeed.CustomString();
            TransText.text = string.Format("{0:F2}", elevator.MoveSpeed);

            //set localization
            LocalizeAllTexts();
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
