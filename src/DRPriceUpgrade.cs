/*
 * Holds one price upgrade row for a scene and level: a BigInteger Price plus three float factors,
 * PriceFactor, GoldenBurger and UpgradePercentage. ParseDataRow reads them in column order; all
 * setters are private, so rows do not change after parsing.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 升级表。
    /// </summary>
    public class DRPriceUpgrade : IDataRow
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
        /// 客单值
        /// </summary>
        public BigInteger Price
        {
            get;
            private set;
        }
        /// <summary>
        /// 客单值增加系数
        /// </summary>
        public float PriceFactor
        {
            get;
            private set;
        }

       

        /// <summary>
        /// 金汉堡系数。
        /// </summary>
        public float GoldenBurger
        {
            get;
            private set;
        }

        /// <summary>
        /// 升级涨幅
        /// </summary>
        public float UpgradePercentage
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
            // Column 0 is stepped over, so Id, SceneId, Level, Price, PriceFactor, GoldenBurger
            // and UpgradePercentage come from columns 1 to 7.
            Id = int.Parse(data[index++]);
            SceneId = int.Parse(data[index++]);
            Level = int.Parse(data[index++]);
            Price = new BigInteger(data[index++]);
            // The three factor columns use float.Parse, which follows the current culture's
            // decimal separator.
            PriceFactor = float.Parse(data[index++]);
            GoldenBurger = float.Parse(data[index++]);
            UpgradePercentage = float.Parse(data[index++]);
        }
        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRPriceUpgrade values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRPriceUpgrade>();
        }
    }
}
