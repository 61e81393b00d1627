/*
 * Holds one row of the earning table: a multiple, a time, a diamond cost and an icon, each read
 * from its own column by ParseDataRow. All numbers are ints parsed straight from text, and the
 * class has no lookups.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 收益表。
    /// </summary>
    public class DREarning : IDataRow
    {
        /// <summary>
        /// 获取编号。
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// 倍数。
        /// </summary>
        public int Multiple
        {
            get;
            private set;
        }

        /// <summary>
        /// 时间。
        /// </summary>
        public int Time
        {
            get;
            private set;
        }

        /// <summary>
        /// 钻石消耗。
        /// </summary>
        public int DiamondCost
        {
            get;
            private set;
        }

        /// <summary>
        /// 图标。
        /// </summary>
        public string Icon
        {
            get;
            private set;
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
            // Column 0 is stepped over, so Id, Multiple, Time, DiamondCost and Icon come from
            // columns 1 to 5; a value beyond the int range makes int.Parse throw.
            Id = int.Parse(data[index++]);
            Multiple = int.Parse(data[index++]);
            Time = int.Parse(data[index++]);
            DiamondCost = int.Parse(data[index++]);
            Icon = data[index++];
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DREarning values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DREarning>();
        }
    }
}
