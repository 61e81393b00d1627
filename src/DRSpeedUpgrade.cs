/*
 * Data-table row for one speed-upgrade level of a scene. It holds the price and the conveyor
 * speed, burger spacing and percentage factors, parsed from one text row.
 */
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 速度升级实体数据
    /// </summary>
    public class DRSpeedUpgrade : IDataRow
    {
        /// <summary>
        /// 速度升级唯一编号
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// 速度升级记录所属场景编号
        /// </summary>
        public int SceneId { get; private set; }

        /// <summary>
        /// 速度升级等级
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// 速度升级价格
        /// </summary>
        public BigInteger Price { get; private set; }

        /// <summary>
        /// 传送带速度倍数
        /// </summary>
        public float ConveyorSpeedFactor { get; private set; }

        /// <summary>
        /// 汉堡间隔倍数
        /// </summary>
        public int BurgerSpaceFactor { get; private set; }

        /// <summary>
        /// 速度升级增加比例
        /// </summary>
        public float UpgradePercentage { get; private set; }

        /// <summary>
        /// Expects eight columns: a skipped one, then Id, SceneId, Level, Price,
        /// ConveyorSpeedFactor, BurgerSpaceFactor and UpgradePercentage, in that order. Moving a
        /// column in the table means moving the matching line here.
        /// </summary>
        public void ParseDataRow(string dataRowText)
        {
            string[] dataText = dataRowText.SplitDataRow();
            int index = 0;
            // Column 0 is skipped.
            index++;
            Id = int.Parse(dataText[index++]);
            SceneId = int.Parse(dataText[index++]);
            Level = int.Parse(dataText[index++]);
            Price = new BigInteger(dataText[index++]);
            // float.Parse reads with the current culture, so the table's decimal separator must
            // match it.
            ConveyorSpeedFactor = float.Parse(dataText[index++]);
            // Read with int.Parse, so a fractional spacing value in the table throws
            // FormatException.
            BurgerSpaceFactor = int.Parse(dataText[index++]);
            UpgradePercentage = float.Parse(dataText[index++]);

        }

        private void AvoidJIT()
        {
            new System.Collections.Generic.Dictionary<int, DRSpeedUpgrade>();
        }
    }
}
