/*
 * Loads game data tables by name and splits their rows. LoadDataTable turns a name into a row type
 * in this namespace and passes it, with the table's asset path, to the framework's
 * DataTableComponent. DataTableNames scans this assembly with the same prefix, so both agree on
 * which tables exist.
 */
using System;
using System.Linq;
using GameFramework.DataTable;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 数据表扩展。表名是行类名去掉 "DR"：DRParam 的表是 "Assets/Game/DataTables/Param.txt"。
    /// </summary>
    public static class DataTableExtension
    {
        private const string DataRowClassPrefixName = "LorleVan.DR";
        private static readonly char[] DataSplitSeparators = new char[] { '\t' };

        /// <summary>
        /// Names of all the game's tables: its IDataRow classes without "DR", sorted.
        /// </summary>
        public static readonly string[] DataTableNames = typeof(DataTableExtension).Assembly.GetTypes()
            .Where(t => typeof(IDataRow).IsAssignableFrom(t) && t.FullName.StartsWith(DataRowClassPrefixName))
            .Select(t => t.Name.Substring(2)).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        /// <summary>
        /// 加载数据表，例如 "Param"。
        /// </summary>
        public static void LoadDataTable(this DataTableComponent dataTableComponent, string dataTableName)
        {
            // Without an assembly name, Type.GetType searches only the calling assembly and the
            // core library, so "Param" asks for "LorleVan.DRParam" there.
            Type dataRowType = Type.GetType(DataRowClassPrefixName + dataTableName);
            if (dataRowType == null)
            {
                Log.Warning("Can not get data row type with class name '{0}'.", DataRowClassPrefixName + dataTableName);
                return;
            }

            dataTableComponent.LoadDataTable(dataRowType, AssetUtility.GetDataTableAsset(dataTableName));
        }

        /// <summary>
        /// 拆分数据行：列以制表符分隔，第 0 列是注释列。
        /// </summary>
        public static string[] SplitDataRow(this string dataRowText)
        {
            // StringSplitOptions.None keeps empty fields, so "a\t\tb" gives three columns and each
            // value keeps its column index.
            return dataRowText.Split(DataSplitSeparators, StringSplitOptions.None);
        }
    }
}
