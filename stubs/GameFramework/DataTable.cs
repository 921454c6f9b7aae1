// Stands in for the framework's data tables: DataRowBase and IDataTable<T> (GameFramework.DataTable)
// and DataTableComponent (UnityGameFramework.Runtime). A table is tab-separated text, one row a
// line, each line handed to the row's ParseDataRow; blank lines and lines starting with '#' are
// skipped. Rows are keyed by Id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.DataTable
{
    public abstract class DataRowBase
    {
        public abstract int Id { get; }
        public abstract bool ParseDataRow(string dataRowString, object userData);
    }

    public interface IDataTable<T> : IEnumerable<T> where T : DataRowBase
    {
        T GetDataRow(int id);
        T[] GetAllDataRows();
    }

    internal sealed class DataTable<T> : IDataTable<T> where T : DataRowBase
    {
        readonly SortedDictionary<int, T> m_Rows = new SortedDictionary<int, T>();

        internal void Add(T row)
        {
            if (m_Rows.ContainsKey(row.Id)) throw new GameFrameworkException("Data table '" + typeof(T).Name + "' already has row " + row.Id + ".");
            m_Rows.Add(row.Id, row);
        }

        public T GetDataRow(int id) => m_Rows.TryGetValue(id, out var row) ? row : null;
        public T[] GetAllDataRows() => m_Rows.Values.ToArray();
        public IEnumerator<T> GetEnumerator() => m_Rows.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class LoadDataTableSuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadDataTableSuccessEventArgs).GetHashCode();
        public override int Id => EventId;
        public string DataTableAssetName { get; internal set; }
        public object UserData { get; internal set; }
        public override void Clear() { DataTableAssetName = null; UserData = null; }
    }

    public sealed class DataTableComponent : GameFrameworkComponent
    {
        readonly Dictionary<Type, object> m_Tables = new Dictionary<Type, object>();

        public IDataTable<T> GetDataTable<T>() where T : DataRowBase =>
            m_Tables.TryGetValue(typeof(T), out var table) ? (IDataTable<T>)table : null;

        /// <summary>Builds (or replaces) the table of row type T from its text.</summary>
        public IDataTable<T> CreateDataTable<T>(string text, object userData = null) where T : DataRowBase, new()
        {
            var table = new DataTable<T>();
            foreach (var raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                var row = new T();
                if (!row.ParseDataRow(line, userData))
                    throw new GameFrameworkException("Data table '" + typeof(T).Name + "' cannot parse row '" + line + "'.");
                table.Add(row);
            }
            // Each call replaces any table of the same row type; the framework's manager throws
            // when a table of that type already exists.
            m_Tables[typeof(T)] = table;
            return table;
        }

        /// <summary>Loads the text asset through the ResourceComponent, then fires LoadDataTableSuccessEventArgs.</summary>
        public void LoadDataTable<T>(string dataTableAssetName, object userData = null) where T : DataRowBase, new()
        {
            // No failure callback is passed, so a load that fails only logs an error through
            // ResourceComponent and no failure event is fired, unlike the framework, which fires
            // LoadDataTableFailureEventArgs.
            GameEntry.GetComponent<ResourceComponent>().LoadAsset(dataTableAssetName, null, new LoadAssetCallbacks((name, asset, duration, data) =>
            {
                CreateDataTable<T>(((TextAsset)asset).text, data);
                GameEntry.GetComponent<EventComponent>().Fire(this, new LoadDataTableSuccessEventArgs { DataTableAssetName = name, UserData = data });
            }), userData);
        }
    }
}
