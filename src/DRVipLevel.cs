/*
 * Data-table row for one VIP level, holding a diamond quantity, an accumulated cost and an icon
 * name. It can look up the next level by Id.
 */
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// VIP等级数据
    /// </summary>
    public class DRVipLevel : IDataRow
    {
        public DRVipLevel()
        {
        }

        /// <summary>
        /// VIP等级
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// VIP等级钻石购买数量
        /// </summary>
        public int Quantity { get; private set; }

        /// <summary>
        /// VIP等级累计消费金额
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
        public DRVipLevel NextLevel()
        {
            // Relies on consecutive level ids: level 2 finds level 3, while the top level has no
            // Id+1 row and so no next level.
            return GameEntry.DataTable.GetDataTable<DRVipLevel>()
                .GetDataRow(p => p.Id == Id + 1);
        }

        /// <summary>
        /// Reads a skipped first column, then Id, Quantity, Cost and Icon. Cost is parsed as int,
        /// so the table value must fit in 32 bits.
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
            new System.Collections.Generic.Dictionary<int, DRVipLevel>();
        }


    }
}
