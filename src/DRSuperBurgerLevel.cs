/*
 * Data-table row for one super-burger level, with a quantity, an integer cost and an icon name. It
 * can find the next level by Id.
 */
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 超级汉堡等级数据
    /// </summary>
    public class DRSuperBurgerLevel : IDataRow
    {
        public DRSuperBurgerLevel()
        {
        }

        /// <summary>
        /// 超级汉堡解锁等级
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// 超级汉堡解锁数量
        /// </summary>
        public int Quantity { get; private set; }

        /// <summary>
        /// 超级汉堡解锁价格
        /// </summary>
        public int Cost { get; private set; }

        /// <summary>
        /// 图片Id
        /// </summary>
        public string Icon { get; private set; }

        /// <summary>
        /// 获取下一等级数据
        /// </summary>
        /// <returns></returns>
        public DRSuperBurgerLevel NextLevel()
        {
            // Looks up the row whose Id is one more than this one, so levels must be numbered
            // without gaps. Level 3 returns level 4, and when no row has Id+1 no next level is
            // found.
            return GameEntry.DataTable.GetDataTable<DRSuperBurgerLevel>()
                .GetDataRow(p => p.Id == Id + 1);
        }

        /// <summary>
        /// Reads a skipped column, then Id, Quantity, Cost and Icon. Icon stays as raw text, while
        /// the three numbers go through int.Parse and throw FormatException on non-numeric text.
        /// </summary>
        public void ParseDataRow(string dataRowText)
        {
            string[] dataText = dataRowText.SplitDataRow();
            int index = 0;
            index++;
            Id = int.Parse(dataText[index++]);
            Quantity = int.Parse(dataText[index++]);
            Cost = int.Parse(dataText[index++]);
            Icon = dataText[index++];
        }

        private void AvoidJIT()
        {
            new System.Collections.Generic.Dictionary<int, DRSuperBurgerLevel>();
        }




    }
}
