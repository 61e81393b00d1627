/*
 * Holds one row of the coin table, a pair of BigInteger bounds named Lower and Higher with an Id.
 * ParseDataRow reads the three values in order; no check ties Lower to Higher.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 金币表。
    /// </summary>
    public class DRCoin : IDataRow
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
        /// 价格下限
        /// </summary>
        public BigInteger Lower
        {
            get;
            private set;
        }

        /// <summary>
        /// 价格上限
        /// </summary>
        public BigInteger Higher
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
            // Column 0 is stepped over, so Id, Lower and Higher come from columns 1, 2 and 3, the
            // bounds through the BigInteger string constructor.
            Id = int.Parse(data[index++]);
            Lower = new BigInteger(data[index++]);
            Higher = new BigInteger(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRCoin values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRCoin>();
        }
    }
}
