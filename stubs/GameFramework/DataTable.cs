// Stand-in for GameFramework's data tables (GameFramework.DataTable: IDataRow, IDataTable<T> and the table itself):
// rows parsed from text lines through the row class's ParseDataRow, kept in file order and keyed by their Id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameFramework.DataTable
{
    public interface IDataRow
    {
        int Id { get; }
        void ParseDataRow(string dataRowText);
    }

    public interface IDataTable<T> : IEnumerable<T> where T : IDataRow
    {
        string Name { get; }
        Type Type { get; }
        int Count { get; }
        bool HasDataRow(int id);
        T GetDataRow(int id);
        T GetDataRow(Predicate<T> condition);
        T[] GetDataRows(Predicate<T> condition);
        T[] GetAllDataRows();
    }

    /// <summary>The rows of one table, in the order of the file.</summary>
    public sealed class DataTable<T> : IDataTable<T> where T : class, IDataRow, new()
    {
        private readonly List<T> m_Rows = new List<T>();
        private readonly Dictionary<int, T> m_ById = new Dictionary<int, T>();

        public DataTable(string name) { Name = name; }

        public string Name { get; }
        public Type Type { get { return typeof(T); } }
        public int Count { get { return m_Rows.Count; } }

        /// <summary>Parses one line into a new row; a second row with the same Id is an error.</summary>
        public void AddDataRow(string dataRowText)
        {
            T row = new T();
            row.ParseDataRow(dataRowText);
            if (m_ById.ContainsKey(row.Id)) throw new GameFrameworkException(string.Format("Data row id '{0}' is already in '{1}'.", row.Id, Name));
            m_ById.Add(row.Id, row);
            m_Rows.Add(row);
        }

        public bool HasDataRow(int id) { return m_ById.ContainsKey(id); }
        public T GetDataRow(int id) { return m_ById.TryGetValue(id, out T row) ? row : null; }
        public T GetDataRow(Predicate<T> condition) { return m_Rows.Find(condition); }
        public T[] GetDataRows(Predicate<T> condition) { return m_Rows.FindAll(condition).ToArray(); }
        public T[] GetAllDataRows() { return m_Rows.ToArray(); }
        public IEnumerator<T> GetEnumerator() { return m_Rows.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
