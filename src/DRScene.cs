/*
 * Data-table row for a scene, parsed from one text row. It can also step to its neighbouring
 * scenes by Id through the global data table.
 */
using GameFramework.DataTable;
using System.Collections.Generic;
using System.Linq;

namespace LorleVan
{
    /// <summary>
    /// 地点场景实体数据
    /// </summary>
    public class DRScene : IDataRow
    {
        public DRScene()
        {

        }


        /// <summary>
        /// 场景唯一编号
        /// </summary>
        public int Id { get; protected set; }

        /// <summary>
        /// 等级要求
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// 价格
        /// </summary>
        public BigInteger Price { get; private set; }

        /// <summary>
        /// 场景背景编号
        /// </summary>
        public int BackgroundId { get; private set; }

        /// <summary>
        /// 场景名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Columns are read in fixed order: one skipped column, then Id, Level, Price, BackgroundId
        /// and Name. A row with fewer than six fields throws IndexOutOfRangeException, and
        /// non-numeric text in an int column throws FormatException.
        /// </summary>
        public void ParseDataRow(string dataRowText)
        {
            string[] dataText = dataRowText.SplitDataRow();
            int index = 0;
            // Steps past column 0 without reading it.
            index++;
            Id = int.Parse(dataText[index++]);
            Level = int.Parse(dataText[index++]);
            // Price is built from the raw column text by the BigInteger string constructor rather
            // than by int.Parse.
            Price = new BigInteger(dataText[index++]);
            BackgroundId = int.Parse(dataText[index++]);
            Name = dataText[index++];
        }


        private void AvoidJIT()
        {
            new Dictionary<int, DRScene>();
        }

        /// <summary>
        /// 获取上一个场景信息
        /// </summary>
        public DRScene PreviousScene()
        {
            // Sorts every scene row by Id and takes the last one with a smaller Id, which is the
            // nearest lower scene. With ids 1, 2 and 5, scene 5 gets scene 2, and the lowest scene
            // gets null.
            return GameEntry.DataTable.GetDataTable<DRScene>().GetAllDataRows()
                .OrderBy(p => p.Id)
                .LastOrDefault(p => p.Id < this.Id);
        }

        /// <summary>
        /// 获取下一个场景信息
        /// </summary>
        public DRScene NextScene()
        {
            // Mirror of PreviousScene: takes the first row above this Id. In the same example
            // scene 2 gets scene 5, and the highest scene gets null.
            return GameEntry.DataTable.GetDataTable<DRScene>().GetAllDataRows()
                .OrderBy(p => p.Id)
                .FirstOrDefault(p => p.Id > this.Id);
        }



    }
}
