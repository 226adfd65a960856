using System.Collections.Generic;

namespace valreza.ImportExport.Import.ValueListHelper
{
    /// <summary>
    /// The rows of one import into a value list, with the names of the columns that each row's
    /// Data fills and the typed columns that the sync leaves alone.
    /// </summary>
    public class ValueListRowAdapterList
    {
        public List<ValueListRowAdapter> Data { get; } = new List<ValueListRowAdapter>();

        public string[] ColumnNames { get; set; }

        public bool IgnoreText { get; set; }

        public bool IgnoreValue { get; set; }

        public bool IgnoreSynonyms { get; set; }

        /// <summary>
        /// Rows are matched by key and value together instead of by key alone.
        /// </summary>
        public bool CheckKeyAndValueForSelection { get; set; }

        /// <summary>
        /// The table or object type the rows came from.
        /// </summary>
        public string Context { get; set; }

        public int Count => Data.Count;

        public void Clear()
        {
            Data.Clear();
        }

        public void Add(ValueListRowAdapter valueListRowAdapter)
        {
            Data.Add(valueListRowAdapter);
        }
    }
}
