/*
 * Holds one customer upgrade row for a scene and level: a BigInteger Price, an idle customer
 * factor, a seat count and an upgrade percentage. ParseDataRow fills them in column order.
 * UpgradePercentage is the only property with a public setter, so it can be changed after parsing
 * while the rest stay fixed.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 客户升级表。
    /// </summary>
    public class DRCustomerUpgrade : IDataRow
    {
        /// <summary>
        /// A public parameterless constructor that sets nothing; every property keeps its default
        /// until ParseDataRow runs.
        /// </summary>
        public DRCustomerUpgrade() { }

        /// <summary>
        /// 获取客户编号。
        /// </summary>
        public int Id
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取场景编号。
        /// </summary>
        public int SceneId
        {
            get;
            private set;
        }
        /// <summary>
        /// 等级
        /// </summary>
        public int Level
        {
            get;
            private set;
        }

        /// <summary>
        /// 客户人数典型值。
        /// </summary>
        public BigInteger Price
        {
            get;
            private set;
        }

        /// <summary>
        /// 静止客户人。
        /// </summary>
        public float IdleCustomerFactor
        {
            get;
            private set;
        }

        /// <summary>
        /// 座位数（空间）。
        /// </summary>
        public int CustomerSpace
        {
            get;
            private set;
        }

        /// <summary>
        /// 获升级时间涨幅。
        /// </summary>
        public float UpgradePercentage
        {
            // Unlike the other properties, the setter is public, so any code holding the row can
            // overwrite the parsed value.
            get;
            set;
        }

        /// <summary>
        /// 解析数据行。
        /// </summary>
        /// <param name="dataRowText">数据行文本。</param>
        public void ParseDataRow(string dataRowText)
        {
            string[] data = DataTableExtension.SplitDataRow(dataRowText);
            int index = 0;
            //如果去掉其他程序表要修改对应起点
            index++;
            // Column 0 is stepped over, so Id, SceneId, Level, Price, IdleCustomerFactor,
            // CustomerSpace and UpgradePercentage come from columns 1 to 7; float.Parse reads the
            // decimal separator of the current culture.
            Id = int.Parse(data[index++]);
            SceneId = int.Parse(data[index++]);
            Level = int.Parse(data[index++]);
            Price = new BigInteger(data[index++]);
            IdleCustomerFactor = float.Parse(data[index++]);
            CustomerSpace = int.Parse(data[index++]);
            UpgradePercentage = float.Parse(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRCustomerUpgrade values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRCustomerUpgrade>();
        }
    }
}
