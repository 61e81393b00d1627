/*
 * Holds one row of the customer table: its type, scene, prefab number and the names of its move
 * and stand-by animations. ParseDataRow reads all six values in column order, and the class has no
 * lookups.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 客户表。
    /// </summary>
    public class DRCustomer : IDataRow
    {

        /// <summary>
        /// 获取客户编号。
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取客户类型。
        /// </summary>
        public int Type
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
        /// 预制
        /// </summary>
        public int Prefab
        {
            get;
            private set;
        }

        /// <summary>
        /// 移动动画
        /// </summary>
        public string MoveAnim
        {
            get;
            private set;
        }

        /// <summary>
        /// 待机动画
        /// </summary>
        public string StandBy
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
            // Column 0 is stepped over, so Id is column 1, followed by Type, SceneId, Prefab,
            // MoveAnim and StandBy in columns 2 to 6.
            Id = int.Parse(data[index++]);
            Type = int.Parse(data[index++]);
            SceneId = int.Parse(data[index++]);
            // Prefab is parsed as an integer, not kept as a name, so a text prefab name in this
            // cell makes int.Parse throw.
            Prefab = int.Parse(data[index++]);
            MoveAnim = data[index++];
            StandBy = data[index++];
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRCustomer values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRCustomer>();
        }
    }
}
