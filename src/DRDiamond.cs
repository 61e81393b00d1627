/*
 * Holds one row of the diamond table: an icon, base and extra reward amounts, a flag, the label
 * text for the extra reward and a daily claim limit. ParseDataRow reads all seven values in column
 * order. Every number here is a plain int, unlike the BigInteger amounts of the other tables, and
 * the class does no lookups.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 钻石表。
    /// </summary>
    public class DRDiamond : IDataRow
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
        /// 图标。
        /// </summary>
        public string Icon
        {
            get;
            private set;
        }

        /// <summary>
        /// 基础奖励。
        /// </summary>
        public int Base
        {
            get;
            private set;
        }

        /// <summary>
        /// 额外奖励。
        /// </summary>
        public int Free
        {
            get;
            private set;
        }

        /// <summary>
        /// 旗标。
        /// </summary>
        public int Flag
        {
            get;
            private set;
        }

        /// <summary>
        /// 额外奖励文字。
        /// </summary>
        public string FreeLabel
        {
            get;
            private set;
        }

        /// <summary>
        /// 每日领取次数限制
        /// </summary>
        public int Times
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
            // Column 0 is stepped over, so Id is column 1, then Icon, Base, Free, Flag, FreeLabel
            // and Times follow in columns 2 to 7.
            Id = int.Parse(data[index++]);
            Icon = data[index++];
            Base = int.Parse(data[index++]);
            Free = int.Parse(data[index++]);
            Flag = int.Parse(data[index++]);
            // FreeLabel is stored as the raw cell text, so any formatting in the label is kept as
            // written.
            FreeLabel = data[index++];
            Times = int.Parse(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRDiamond values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRDiamond>();
        }
    }
}
