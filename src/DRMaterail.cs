/*
 * Holds one row of the material table: its type, name, image, level and BigInteger Price.
 * ParseDataRow fills them in column order. The getter methods at the end only pass back stored
 * fields, and IsDecoration always answers false. DRBurger.GetInnerMaterials looks these rows up by
 * Id and uses Type to filter them.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;

namespace LorleVan
{
    /// <summary>
    /// 物料表。
    /// </summary>
    public class DRMaterail : IDataRow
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
        /// 获取类型。
        /// </summary>
        public ResourceClass.ClassType Type
        {
            // Type is what DRBurger.GetInnerMaterials checks against the enum's zero value to
            // decide whether a material is listed.
            get;
            private set;
        }

        /// <summary>
        /// 获取名称。
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取图标。
        /// </summary>
        public string Image
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取等级。
        /// </summary>
        public int Level
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取价格。
        /// </summary>
        public BigInteger Price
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
            // Column 0 is stepped over, so Id, Type, Name, Image, Level and Price come from
            // columns 1 to 6.
            Id = int.Parse(data[index++]);
            // The integer is cast straight to ResourceClass.ClassType without a range check, so a
            // number with no named enum value is still stored.
            Type = (ResourceClass.ClassType)int.Parse(data[index++]);
            Name = data[index++];
            Image = data[index++];
            Level = int.Parse(data[index++]);
            Price = new BigInteger(data[index++]);
        }

        private void AvoidJIT()
        {
            new Dictionary<int, DRMaterail>();
        }

        /// <summary>
        /// GetImagePath, GetUnlockItemName and GetItemId pass back Image, Name and Id unchanged.
        /// </summary>
        public string GetImagePath()
        {
            return (Image);
        }

        public string GetUnlockItemName()
        {
            return (Name);
        }

        public int GetItemId()
        {
            return (Id);
        }

        /// <summary>
        /// Goes through GetImagePath, so the unlock path is always the same text as Image.
        /// </summary>
        public string GetUnlockItemPath()
        {
            return (GetImagePath());
        }

        /// <summary>
        /// Every material row answers false here; no field is consulted.
        /// </summary>
        public bool IsDecoration()
        {
            return false;
        }
    }
}
