/*
 * Holds one row of the customer part table: the part's category, sex, scene and one or two image
 * names. ParseDataRow casts the category column into the nested CustomerPartCategory enum. It also
 * splits the image cell on a comma, so a part can carry a second image.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 部件Item表。
    /// </summary>
    public class DRParts : IDataRow
    {
        /// <summary>
        /// 获取部件ID
        /// </summary>
        public int Id
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取部件类型。
        /// </summary>
        public CustomerPartCategory PartCategory
        {
            // Set by casting the category column's integer, so the enum values below must match
            // the numbers written in the table.
            get;
            private set;
        }
        /// <summary>
        /// 获取性别
        /// </summary>
        public int Sex
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取场景Id
        /// </summary>
        public int SceneId
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取部件icon
        /// </summary>
        public string Image
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取部件第二张icon
        /// </summary>
        public string SecondImage
        {
            get;
            private set;
        }

        /// <summary>
        /// 部分类型
        /// </summary>
        public enum CustomerPartCategory
        {
            /// <summary>
            /// Values run from 1 to 9 and then from 100 to 102; any other number in the table still
            /// casts into the enum, but has no named member.
            /// </summary>
            Hair = 1,
            Face = 2,
            EyeBrow = 3,
            Eye = 4,
            Mouth = 5,
            ShortBody = 6,
            TallBody = 7,
            Clothes = 8,
            Trousers = 9,

            Neckless = 100,
            HeadWear = 101,
            Glass = 102,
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
            // Column 0 is stepped over, so Id, PartCategory, Sex, SceneId and the image cell come
            // from columns 1 to 5.
            Id = int.Parse(data[index++]);
            PartCategory = (CustomerPartCategory)int.Parse(data[index++]);
            Sex = int.Parse(data[index++]);
            SceneId = int.Parse(data[index++]);
            // The image cell holds one or two names split by a comma: "a,b" gives Image a and
            // SecondImage b, while "a" sets only Image and leaves SecondImage null.
            string[] value = data[index++].Split(',');
            Image = value[0];
            // Only exactly two parts set SecondImage; with three or more, only the first part is
            // kept, in Image.
            if (value.Length == 2)
                SecondImage = value[1];
        }

        /// <summary>
        /// Creates and discards a Dictionary keyed by int with DRParts values.
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRParts>();
        }
    }
}
