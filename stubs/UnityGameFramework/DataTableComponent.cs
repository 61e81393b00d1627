// Stand-in for UnityGameFramework's DataTableComponent: LoadDataTable reads the table's text asset
// (Assets/Game/DataTables/<name>.txt under Engine.AssetRoot) at once: tab-separated rows, empty lines and lines
// starting with '#' skipped, each row handed to a new row object's ParseDataRow; GetDataTable<T> returns it.
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using GameFramework.DataTable;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class DataTableComponent : GameFrameworkComponent
    {
        private readonly Dictionary<Type, object> m_DataTables = new Dictionary<Type, object>();

        public int Count { get { return m_DataTables.Count; } }

        public bool HasDataTable<T>() where T : IDataRow { return m_DataTables.ContainsKey(typeof(T)); }

        /// <summary>The loaded table of that row type, or null.</summary>
        public IDataTable<T> GetDataTable<T>() where T : IDataRow
        {
            return m_DataTables.TryGetValue(typeof(T), out object table) ? (IDataTable<T>)table : null;
        }

        public IDataTable<T> LoadDataTable<T>(string dataTableAssetName) where T : class, IDataRow, new()
        {
            DataTable<T> table = new DataTable<T>(Path.GetFileNameWithoutExtension(dataTableAssetName));
            string file = Engine.AssetPath(dataTableAssetName);
            if (!File.Exists(file)) throw new GameFrameworkException(string.Format("Can not load data table '{0}'.", dataTableAssetName));
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                try { table.AddDataRow(line); }
                catch (Exception e)
                {
                    throw new GameFrameworkException(string.Format("Can not parse line {0} of data table '{1}': {2}", i + 1, dataTableAssetName, e.Message), e);
                }
            }
            m_DataTables[typeof(T)] = table;
            return table;
        }

        /// <summary>LoadDataTable for a row type known at run time (the row class named after the table).</summary>
        public object LoadDataTable(Type dataRowType, string dataTableAssetName)
        {
            System.Reflection.MethodInfo load = Array.Find(GetType().GetMethods(), m => m.Name == nameof(LoadDataTable) && m.IsGenericMethodDefinition);
            try { return load.MakeGenericMethod(dataRowType).Invoke(this, new object[] { dataTableAssetName }); }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
