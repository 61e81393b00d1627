/*
 * Holds one row of the entity table, an Id and the asset name used for it, read by ParseDataRow.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 实体表。
    /// </summary>
    public class DREntity : IDataRow
    {
        /// <summary>
        /// 获取实体编号。
        /// </summary>
        public int Id
        {
            get;
            private set;
        }
 
        /// <summary>
        /// 获取资源名称。
        /// </summary>
        public string AssetName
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
            // Steps over column 2 as well, so AssetName is read from column 3 and the skipped cell
            // is never parsed.
            index++;
            AssetName = data[index++];
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DREntity values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DREntity>();
        }
    }
}
