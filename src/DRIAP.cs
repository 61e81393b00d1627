/*
 * Holds one in-app purchase row: an Id, the store ProductId text and a float Price, read in column
 * order by ParseDataRow.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// IAP。
    /// </summary>
    public class DRIAP : IDataRow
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
        /// 获取产品ID。
        /// </summary>
        public string ProductId
        {
            get;
            private set;
        }

        /// <summary>
        /// 价格。
        /// </summary>
        public float Price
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
            Id = int.Parse(data[index++]);
            ProductId = data[index++];
            // float.Parse uses the current culture, so the price cell must use that culture's
            // decimal separator or parsing throws.
            Price = float.Parse(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRIAP values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRIAP>();
        }
    }
}
