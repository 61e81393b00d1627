/*
 * Holds one row of the parameter table as an Id and a name and value pair, both kept as text.
 * ParseDataRow reads them in order and makes no attempt to convert Value.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 参数表。
    /// </summary>
    public class DRParam : IDataRow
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
        /// 获取名称。
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取值。
        /// </summary>
        public string Value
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
            // Column 0 is stepped over, so Id, Name and Value come from columns 1, 2 and 3.
            Id = int.Parse(data[index++]);
            Name = data[index++];
            // Value stays raw text, so a number, list or flag stored here has to be converted by
            // whoever reads it.
            Value = data[index++];
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRParam values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRParam>();
        }
    }
}
