/*
 * Holds one row of the burger machine prefab table: an Id, the BurgerId and Level it applies to,
 * and the Prefab string. ParseDataRow fills them in column order, and the class has no lookups of
 * its own.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 汉堡机器预制表。
    /// </summary>
    public class DRBurgerPrefab : IDataRow
    {
        /// <summary>
        /// 获取UniqueId。
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// 资源编号。
        /// </summary>
        public int BurgerId
        {
            get;
            private set;
        }

        /// <summary>
        /// 等级。
        /// </summary>
        public int Level
        {
            get;
            private set;
        }
        /// <summary>
        /// 预制。
        /// </summary>
        public string Prefab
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
            // Column 0 is stepped over, so Id, BurgerId, Level and Prefab come from columns 1 to
            // 4; Prefab is kept as raw text.
            Id = int.Parse(data[index++]);
            BurgerId = int.Parse(data[index++]);
            Level = int.Parse(data[index++]);
            Prefab = data[index++];
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRBurgerPrefab values; no row state
        /// is read or changed.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRBurgerPrefab>();
        }
    }
}
