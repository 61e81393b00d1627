/*
 * Holds one row of the burger machine table and offers lookups that search the same table, through
 * GameEntry.DataTable, for related rows. ParseDataRow fills every property from one text row. Rows
 * of one machine line share BurgerType and differ by Level, so each machine lookup first filters
 * on BurgerType and then compares level or a stat with this row. The Boots lookups pick the
 * nearest match by Id and return null when nothing matches. GetInnerMaterials turns MaterailIds
 * into material rows from the material table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 汉堡机器表。
    /// </summary>
    public class DRBurger : IDataRow
    {
        /// <summary>
        /// 获取汉堡机器编号。
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取种类。
        /// </summary>
        public int BurgerType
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
        /// 名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 所需物料
        /// </summary>
        public int[] MaterailIds
        {
            get;
            private set;
        }

        /// <summary>
        /// 并行个数
        /// </summary>
        public int ConcurrentCount
        {
            get;
            private set;
        }
        /// <summary>
        /// 制作时间
        /// </summary>
        public float MakingTime
        {
            get;
            private set;
        }
        /// <summary>
        /// 传输速度
        /// </summary>
        public float TransSpeed
        {
            get;
            private set;
        }

        /// <summary>
        /// 升级价格
        /// </summary>
        public BigInteger UpgradeCost
        {
            get;
            private set;
        }
        /// <summary>
        /// 商品单价
        /// </summary>
        public BigInteger Price
        {
            get;
            private set;
        }
        /// <summary>
        /// 商品利润
        /// </summary>
        public float Golden
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取是否可解锁。
        /// </summary>
        public bool Boots
        {
            get;
            private set;
        }

        /// <summary>
        /// 内部原料
        /// </summary>
        public List<DRMaterail> GetInnerMaterials()
        {
            // Builds a new list on each call, in the order of MaterailIds; an id listed twice that
            // passes the filter is added twice.
            List<DRMaterail> result = new List<DRMaterail>();
            foreach (var item in MaterailIds)
            {
                // Finds the material row whose Id equals the listed id; the check below keeps only
                // rows whose Type is not the enum's zero value, so zero-type materials never
                // appear in the result.
                DRMaterail dr = GameEntry.DataTable.GetDataTable<DRMaterail>().GetDataRow(p => p.Id == item);
                //如果是原料，则继续生产
                if (dr.Type != 0)
                    result.Add(dr);
            }
            return result;
        }

        /// <summary>
        /// 下一等级
        /// </summary>
        public DRBurger NextLevel(int distance = 1)
        {
            // Matches on the same BurgerType and an exact level of Level + distance: at level 3,
            // NextLevel(2) asks for the level 5 row; a negative distance looks downward.
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRow(p => p.BurgerType == this.BurgerType && p.Level == this.Level + distance);
        }

        /// <summary>
        /// 前一个BOOTS
        /// </summary>
        public DRBurger PreviousBoots()
        {
            // Takes Boots rows of this type at or below the current level, including this row
            // itself if it is a Boots row, and returns the one with the highest Id. For Boots rows
            // at levels 1, 5 and 10 and a current level of 7, it gives the level 5 row. This
            // matches level order only while Ids rise with level.
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRows(p => p.BurgerType == this.BurgerType && p.Level <= this.Level && p.Boots).OrderBy(p => p.Id).LastOrDefault();
        }

        /// <summary>
        /// 下一级Boots
        /// </summary>
        public DRBurger NextBoots()
        {
            // Returns the Boots row above the current level with the lowest Id, or null past the
            // last one; a row at the current level is never returned here, unlike PreviousBoots.
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRows(p => p.BurgerType == this.BurgerType && p.Level > this.Level && p.Boots).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 下一个制造时间Boots
        /// </summary>
        public DRBurger NextMakingTimeBoots()
        {
            // Looks for a strictly shorter MakingTime at a higher level: at MakingTime 2.0, if
            // levels 5 and 6 keep 2.0 and level 7 has 1.5, the level 7 row is returned.
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRows(p => p.BurgerType == this.BurgerType && p.Level > this.Level && p.MakingTime < this.MakingTime).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 下一个运输时间Boots
        /// </summary>
        public DRBurger NextTransSpeedBoots()
        {
            // Same search as NextMakingTimeBoots but for a strictly larger TransSpeed; equal
            // speeds are skipped, and null is returned when no higher level is faster.
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRows(p => p.BurgerType == this.BurgerType && p.Level > this.Level && p.TransSpeed > this.TransSpeed).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 下一个出口Boots
        /// </summary>
        public DRBurger NextOutletBoots()
        {
            // Filters on a strictly larger ConcurrentCount at a higher level but has no ordering,
            // so when several rows match, which one comes back is decided by the table's
            // GetDataRow.
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRow(p =>
            {
                return p.BurgerType == this.BurgerType && p.Level > this.Level && p.ConcurrentCount > this.ConcurrentCount;
            });
        }

        /// <summary>
        /// 最大级别
        /// </summary>
        public DRBurger MaxLevel()
        {
            // Orders all rows of this BurgerType by Level and takes the last, so the highest level
            // wins regardless of Id; null only when the table has no row of this type.
            return GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRows(p => p.BurgerType == this.BurgerType).OrderBy(p => p.Level).LastOrDefault();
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
            // Column 0 is stepped over by the increment above, so Id is read from column 1 and
            // each later field from the next column in this exact order.
            Id = int.Parse(data[index++]);
            BurgerType = int.Parse(data[index++]);
            Level = int.Parse(data[index++]);
            SceneId = int.Parse(data[index++]);
            Name = data[index++];
            // The materials cell is a comma list such as "3,7", which becomes [3, 7]; an empty
            // cell or a non-number entry makes int.Parse throw.
            string[] arrayIds = data[index++].Split(',');
            MaterailIds = System.Array.ConvertAll(arrayIds, int.Parse);
            ConcurrentCount = int.Parse(data[index++]);
            MakingTime = float.Parse(data[index++]);
            TransSpeed = float.Parse(data[index++]);
            UpgradeCost = new BigInteger(data[index++]);
            Price = new BigInteger(data[index++]);
            Golden = float.Parse(data[index++]);
            // bool.Parse accepts "True" or "False" in any letter case; any other text, such as
            // "1", throws.
            Boots = bool.Parse(data[index++]);
        }

        /// <summary>
        /// Only creates and discards a Dictionary keyed by int holding DRBurger values; it touches
        /// no state of the row.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRBurger>();
        }
    }
}
