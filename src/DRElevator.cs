/*
 * Holds one elevator upgrade row and offers lookups over the elevator table through
 * GameEntry.DataTable. Each scene has its own chain of rows told apart by Level, so every lookup
 * filters on this row's SceneId before looking at level, Boots or MoveSpeed. ParseDataRow must run
 * before any lookup, since the filters compare against the parsed SceneId, Level and MoveSpeed.
 * The OrderBy-based lookups return null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 电梯升级表。
    /// </summary>
    public class DRElevator : IDataRow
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
        /// 等级。
        /// </summary>
        public int Level
        {
            get;
            private set;
        }

        /// <summary>
        /// 价格。
        /// </summary>
        public BigInteger Price
        {
            get;
            private set;
        }

        /// <summary>
        /// 库存。
        /// </summary>
        public BigInteger Storage
        {
            get;
            private set;
        }

        /// <summary>
        /// 移动速度。
        /// </summary>
        public float MoveSpeed
        {
            get;
            private set;
        }

        /// <summary>
        /// 上下载速度。
        /// </summary>
        public BigInteger LoadSpeed
        {
            get;
            private set;
        }

        /// <summary>
        /// 场景编号。
        /// </summary>
        public int SceneId
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否解锁。
        /// </summary>
        public bool Boots
        {
            get;
            private set;
        }

        /// <summary>
        /// 最大级别
        /// </summary>
        public DRElevator MaxLevel()
        {
            // Orders every row of this scene by Level and takes the last, giving the top level row
            // even if Ids are not in level order.
            return GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRows(p => p.SceneId == this.SceneId).OrderBy(p => p.Level).LastOrDefault();
        }

        /// <summary>
        /// 下一等级
        /// </summary>
        public DRElevator NextLevel(int distance = 1)
        {
            // Asks for the row in this scene whose level is exactly Level + distance: at level 4,
            // NextLevel() looks for level 5 and NextLevel(3) for level 7.
            return GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRow(p => p.SceneId == this.SceneId && p.Level == this.Level + distance);
        }

        /// <summary>
        /// 下一个BOOTS
        /// </summary>
        public DRElevator NextBoots()
        {
            // Returns the Boots row above the current level with the lowest Id, or null if no
            // later Boots row exists in this scene.
            return GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRows(p => p.SceneId == this.SceneId && p.Level > this.Level && p.Boots).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 前一个BOOTS
        /// </summary>
        public DRElevator PreviousBoots()
        {
            // Includes the current level, so a Boots row returns itself; otherwise it gives the
            // Boots row below it with the highest Id, such as the level 5 row for Boots levels 1,
            // 5 and 10 and a current level of 7.
            return GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRows(p => p.SceneId == this.SceneId && p.Level <= this.Level && p.Boots).OrderBy(p => p.Id).LastOrDefault();
        }

        /// <summary>
        /// 下一个速度Boots
        /// </summary>
        public DRElevator NextMoveSpeedBoots()
        {
            // Needs a strictly faster MoveSpeed at a higher level: at 1.0, levels with 1.0 are
            // skipped and the first faster one by Id is returned.
            return GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRows(p => p.SceneId == this.SceneId && p.Level > this.Level && p.MoveSpeed > this.MoveSpeed).OrderBy(p => p.Id).FirstOrDefault();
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
            // Column 0 is stepped over, so Id, Level, Price, Storage, MoveSpeed, LoadSpeed and
            // SceneId come from columns 1 to 7, and Boots from column 8.
            Id = int.Parse(data[index++]);
            Level = int.Parse(data[index++]);
            Price = new BigInteger(data[index++]);
            Storage = new BigInteger(data[index++]);
            MoveSpeed = float.Parse(data[index++]);
            LoadSpeed = new BigInteger(data[index++]);
            SceneId = int.Parse(data[index++]);
            // bool.Parse accepts only "True" or "False" in any letter case; any other cell text
            // throws.
            Boots = bool.Parse(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRElevator values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRElevator>();
        }
    }
}
