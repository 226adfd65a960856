using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses.Clients;

namespace valreza.ImportExport.Import.ValueListHelper
{
    /// <summary>
    /// One source row on its way into a value list: key, text, value and synonyms go to the
    /// list's typed columns, Data to the columns that the list's ColumnNames name position by
    /// position, and ColumnValuePairs to columns by name.
    /// </summary>
    public class ValueListRowAdapter
    {
        public ValueListRowAdapter(string key, string text = null, object value = null, params object[] values)
        {
            KeyValue = key;
            Text = text;
            Value = value;
            Data = values ?? new object[0];
        }

        public string KeyValue { get; set; }

        public string Text { get; set; }

        public object Value { get; set; }

        public string Synonyms { get; set; }

        public string MasterdataGroup { get; set; }

        public object[] Data { get; set; }

        public Dictionary<string, object> ColumnValuePairs { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The client that a source row names (column "ClientObject"); rows without one belong to
        /// no client.
        /// </summary>
        public Client Client { get; set; }

        public int ClientId { get; set; } = Client.NonClientId;

        public override string ToString()
        {
            return $"{KeyValue}|{Text}|{Value}";
        }
    }
}
