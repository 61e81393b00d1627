/*
 * Holds one row of the player level table: a target, a reward, an offline reward, a bonus, a
 * reference value and a maximum customer queue. ParseDataRow fills the first five numbers through
 * the BigInteger string constructor and the queue size with int.Parse, in a fixed column order.
 * The class has no lookups.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 玩家等级表。
    /// </summary>
    public class DRPlayerLevel : IDataRow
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
        /// 目标值。
        /// </summary>
        public BigInteger Target
        {
            get;
            private set;
        }

        /// <summary>
        /// 奖励。
        /// </summary>
        public BigInteger Reward
        {
            get;
            private set;
        }
        /// <summary>
        /// 离线奖励（分钟）。
        /// </summary>
        public BigInteger OfflineReward
        {
            get;
            private set;
        }

        /// <summary>
        /// 奖励。
        /// </summary>
        public BigInteger Bonus
        {
            get;
            private set;
        }

        /// <summary>
        /// 目标参考值。
        /// </summary>
        public BigInteger JuniorCustomerValue
        {
            get;
            private set;
        }

        /// <summary>
        /// 客户最大等待人数。
        /// </summary>
        public int CustomerMaxQueue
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
            // Column 0 is stepped over, so Id is column 1, then Target, Reward, OfflineReward,
            // Bonus and JuniorCustomerValue follow in columns 2 to 6.
            Id = int.Parse(data[index++]);
            Target = new BigInteger(data[index++]);
            Reward = new BigInteger(data[index++]);
            OfflineReward = new BigInteger(data[index++]);
            Bonus = new BigInteger(data[index++]);
            JuniorCustomerValue = new BigInteger(data[index++]);
            // The last column, 7, holds the queue size; it is an int, so a value past the int
            // range throws, unlike the BigInteger columns before it.
            CustomerMaxQueue = int.Parse(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRPlayerLevel values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRPlayerLevel>();
        }
    }
}
