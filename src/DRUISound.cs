/*
 * Data-table row describing one interface sound: its Id, asset name, priority and volume, parsed
 * from one text row.
 */
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 界面声音实体数据
    /// </summary>
    public class DRUISound : IDataRow
    {
        public DRUISound()
        {

        }
        /// <summary>
        /// 声音类型编号
        /// </summary>
        public int Id { get; protected set; }

        /// <summary>
        /// 声音资源名称
        /// </summary>
        public string AssetName { get; private set; }
        /// <summary>
        /// 声音优先级
        /// </summary>
        public int Priority { get; private set; }

        /// <summary>
        /// 声音音量
        /// </summary>
        public float Volume { get; private set; }

        /// <summary>
        /// Six columns are expected: skip, Id, skip, AssetName, Priority, Volume. Two of them are
        /// read past without being stored.
        /// </summary>
        public void ParseDataRow(string dataRowText)
        {
            string[] dataText = dataRowText.SplitDataRow();
            int index = 0;
            index++;
            Id = int.Parse(dataText[index++]);
            // Skips the column between Id and AssetName. Without this line, AssetName, Priority
            // and Volume would each read the column to their left.
            index++;
            AssetName = dataText[index++];
            Priority = int.Parse(dataText[index++]);
            Volume = float.Parse(dataText[index++]);
        }

        private void AvoidJIT()
        {
            new System.Collections.Generic.Dictionary<int, DRUISound>();
        }
    }
}
