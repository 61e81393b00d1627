/*
 * Holds one restaurant upgrade row and offers lookups over the restaurant table through
 * GameEntry.DataTable. Rows of one scene form a chain told apart by Level, so every lookup first
 * filters on this row's SceneId. The next-level and Boots searches then compare Level, Boots,
 * MoveSpeed or ServiceNum with this row. ParseDataRow has to run first, since every filter reads
 * the parsed values. The OrderBy-based lookups return null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 餐厅升级表。
    /// </summary>
    public class DRResturant : IDataRow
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
        /// 下单速度。
        /// </summary>
        public BigInteger OrderSpeed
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
        /// 库存。
        /// </summary>
        public BigInteger LoadCapacity
        {
            get;
            private set;
        }

        /// <summary>
        /// 服务人数
        /// </summary>
        public int ServiceNum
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
        /// 最大汉堡
        /// </summary>
        public int BurgerMax
        {
            get;
            private set;
        }



        /// <summary>
        /// 下一个速度Boots
        /// </summary>
        public DRResturant NextMoveSpeedBoots()
        {
            // Needs a strictly larger MoveSpeed at a higher level; among matches, the row with the
            // lowest Id is returned.
            return GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == this.SceneId && p.Level > this.Level && p.MoveSpeed > this.MoveSpeed).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 下一个等待数量Boots
        /// </summary>
        public DRResturant NextServiceNumBoots()
        {
            // Looks for the first higher level, by Id, that serves more: at ServiceNum 2, if
            // levels 4 and 5 keep 2 and level 6 has 3, the level 6 row is returned.
            return GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == this.SceneId && p.Level > this.Level && p.ServiceNum > this.ServiceNum).OrderBy(p => p.Id).FirstOrDefault();
        }

 

        /// <summary>
        /// 最大级别
        /// </summary>
        public DRResturant MaxLevel()
        {
            // Orders this scene's rows by Level and takes the last, so the top level is found even
            // if Ids are out of level order.
            return GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == this.SceneId).OrderBy(p => p.Level).LastOrDefault();
        }  

        /// <summary>
        /// 下一等级
        /// </summary>
        public DRResturant NextLevel(int distance = 1)
        {
            // Asks for the row in this scene at exactly Level + distance: level 2 with distance 1
            // looks for level 3.
            return GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow(p => p.SceneId==this.SceneId && p.Level == this.Level + distance);
        }

        /// <summary>
        /// 下一个BOOTS
        /// </summary>
        public DRResturant NextBoots()
        {
            // Returns the Boots row above the current level with the lowest Id, or null past the
            // last Boots row of the scene.
            return GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == this.SceneId && p.Level >this.Level && p.Boots).OrderBy(p => p.Id).FirstOrDefault();
        }
        
        /// <summary>
        /// 前一个BOOTS
        /// </summary>
        public DRResturant PreviousBoots()
        {
            // Includes the current level, so a Boots row finds itself; otherwise it gives the
            // highest-Id Boots row below it.
            return GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == this.SceneId && p.Level <=this.Level && p.Boots).OrderBy(p => p.Id).LastOrDefault();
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
            // Column 0 is stepped over, so Id, Level, Price, OrderSpeed, MoveSpeed, LoadSpeed,
            // LoadCapacity, ServiceNum and SceneId come from columns 1 to 9.
            Id = int.Parse(data[index++]);
            Level = int.Parse(data[index++]);
            Price = new BigInteger(data[index++]);
            OrderSpeed = new BigInteger(data[index++]);
            MoveSpeed = float.Parse(data[index++]);
            LoadSpeed = new BigInteger(data[index++]);
            LoadCapacity = new BigInteger(data[index++]);
            ServiceNum = int.Parse(data[index++]);
            SceneId = int.Parse(data[index++]);
            // bool.Parse takes only "True" or "False" in any letter case; anything else throws
            // before BurgerMax is read.
            Boots = bool.Parse(data[index++]);
            // BurgerMax is read last, from column 11, after Boots in column 10.
            BurgerMax = int.Parse(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRResturant values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRResturant>();
        }
    }
}
