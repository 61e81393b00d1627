/*
 * Holds one row of the burger machine unlock table: which machine type it covers, the level and
 * cost for unlocking with money, and the level and number of ads for unlocking by watching ads.
 * ParseDataRow fills all six values in a fixed column order, and the class does no lookups.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 汉堡机器解锁表。
    /// </summary>
    public class DRBurgerUnlock : IDataRow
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
        /// 汉堡机器种类id。
        /// </summary>
        public int BurgerTypeId
        {
            get;
            private set;
        }

        /// <summary>
        /// 解锁等级。
        /// </summary>
        public int UnlockLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// 解锁金钱。
        /// </summary>
        public BigInteger UnlockCost
        {
            get;
            private set;
        }

        /// <summary>
        /// 看广告解锁等级。
        /// </summary>
        public int AdUnlockLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// 需要看广告次数。
        /// </summary>
        public int AdNum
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
            // Column 0 is stepped over, so Id is column 1, then BurgerTypeId, UnlockLevel,
            // UnlockCost, AdUnlockLevel and AdNum follow in columns 2 to 6; swapping columns in
            // the table means swapping these lines.
            Id = int.Parse(data[index++]);
            BurgerTypeId = int.Parse(data[index++]);
            UnlockLevel = int.Parse(data[index++]);
            // UnlockCost is built from the cell text by the BigInteger string constructor rather
            // than int.Parse, so costs are not limited to the int range.
            UnlockCost = new BigInteger(data[index++]);
            AdUnlockLevel = int.Parse(data[index++]);
            AdNum = int.Parse(data[index++]);
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRBurgerUnlock values; it does
        /// nothing else.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRBurgerUnlock>();
        }
    }
}
