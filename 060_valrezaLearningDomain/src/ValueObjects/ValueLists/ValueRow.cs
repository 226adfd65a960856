/*
 * Represents one row of a value list, identified by the list's internal name and a key, with its
 * column values held in RowData. Text, Value, DisplayValue and ExportValue keep results in fields
 * and fill them from RowData, using the parent ValuesPerColumnList's type-to-column map and the
 * display settings in its SearchCache. StoreFromRowData reads all of them at once so the
 * serializable fields are current. Equality and hashing use only list name and key. A row built
 * without a parent, as dummies are, uses its key as text, value and display value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Globalization;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    /// <summary>
    /// Binary serialization keeps key, ids, cached texts and row data but drops the parent, display
    /// settings and full row text, so a deserialized row's DisplayValue and ExportValue come from
    /// the last stored fields or the key.
    /// </summary>
    [Serializable]
    public class ValueRow : IValueRow
    {

        /// <summary>
        /// Null for rows built from a list name; lookups then fall back to fixed column names and
        /// the stored fields.
        /// </summary>
        [NonSerialized]
        private readonly ValuesPerColumnList _valuesPerColumnList;

        /// <summary>
        /// Replaced by the parent's SearchCache settings on every read of ColumnDisplaySettings
        /// when that cache exists; a value set directly lasts only while there is none.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, ColumnDisplaySettings> _columnDisplaySettings;

        [NonSerialized]
        private readonly string _stackTrace;

        private string _text;
        private object _value;
        private bool _initialized;
        private string _displayValue;

        [NonSerialized]
        private string _fullRowText;

        private int _clientId;
        private string _id;
        private string _exportValue;
        private bool _isDummy;
        /// <summary>
        /// String-valued row data; the first read of RowData copies it into _rowDataWithObjects and
        /// sets it to null, so that conversion runs once.
        /// </summary>
        private Dictionary<string, string> _rowData;
        private Dictionary<string, object> _rowDataWithObjects;



        public string Id
        {
            get { return _id; }
            set
            { 
                _id = value;
            }
        }

        private readonly string _key;
        private readonly string _internalNameOfValueList;

        public int ClientId
        {
            get { return _clientId; }
            set {
                _clientId = value;
            }
        }

        public Dictionary<string, object> RowData
        {
            // Never returns null: an empty dictionary is created on first access. With no setter,
            // entries reach the row only through this live dictionary or the copied _rowData; its
            // default comparer makes keys case-sensitive.
            get
            {
                if (_rowDataWithObjects == null)
                {
                    _rowDataWithObjects = new Dictionary<string, object>();
                    if (_rowData != null)
                    {
                        foreach (var valueRowComponent in _rowData)
                        {
                            _rowDataWithObjects.Add(valueRowComponent.Key, valueRowComponent.Value);
                        }

                        _rowData = null;
                    }

                }

                return _rowDataWithObjects;
            }
        }
        public string InternalNameOfValueList { get { return _internalNameOfValueList; } }
        public ValuesPerColumnList Parent
        {
            get { return _valuesPerColumnList; }
        }

        public Dictionary<string, ColumnDisplaySettings> ColumnDisplaySettings
        {
            get
            {
                if (_valuesPerColumnList != null && _valuesPerColumnList.SearchCache != null)
                {
                    _columnDisplaySettings = _valuesPerColumnList.SearchCache.ColumnDisplaySettings;
                }
                return _columnDisplaySettings;
            }
            set { _columnDisplaySettings = value; }
        }

        public bool IsDummy
        {
            get { return _isDummy; }
            set
            {
                if (_isDummy != value)
                {
                    _isDummy = value;
                }
            }
        }
        protected ValueRow()
        {
        }

        public ValueRow(string internalNameOfValueList, string key, int clientId)
            : this(internalNameOfValueList, key, clientId, "")
        {
        }

        /// <summary>
        /// For a non-blank key the cached fields are already filled, so Text and Value return the
        /// key without consulting RowData.
        /// </summary>
        public ValueRow(string internalNameOfValueList, string key, int clientId, string id)
        {
            _internalNameOfValueList = internalNameOfValueList;

            _key = key;
            _text = key;
            _value = key;
            _displayValue = key;
            _initialized = true;
            _clientId = clientId;
            _id = id;
        }

        public ValueRow(ValuesPerColumnList valuesPerColumnList,  string key, int clientId, string id)
        {
            // Blank or whitespace keys and list names are rejected with ArgumentNullException, as
            // is a null parent.
            if (String.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key");
            if (valuesPerColumnList == null) throw new ArgumentNullException("valuesPerColumnList");
            if (String.IsNullOrWhiteSpace(valuesPerColumnList.InternalNameOfValueList)) throw new ArgumentNullException("_valuesPerColumnList.InternalNameOfValueList");

            _valuesPerColumnList = valuesPerColumnList;
            if (valuesPerColumnList != null)
                _internalNameOfValueList = _valuesPerColumnList.InternalNameOfValueList;
            _key = key;
            _clientId = clientId;
            _id = id;

            // RowData is still empty here, so this stores the key as display and export value and
            // leaves text and value null; a later StoreFromRowData call, after RowData is filled,
            // refreshes these stored fields.
            StoreFromRowData();
        }

        /// <summary>
        /// Each getter fills its own field as it runs, so these assignments store its result;
        /// _initialized records whether RowData had any entries.
        /// </summary>
        public void StoreFromRowData()
        {
            _text = Text;
            _value = Value;
            _displayValue = DisplayValue;
            _exportValue = ExportValue;
            _initialized = RowData != null && RowData.Count > 0;

        }



        public string Key
        {
            get { return _key; }
        }

        /// <summary>
        /// verknüpft alle Columns mit gesetztem <see cref="ColumnDisplaySettings.WriteToExport"/>. 
        /// </summary>
        /// <remarks>
        /// Wenn nichts angegeben ist, wird einfach <see cref="Key"/> exportiert
        /// </remarks>
        public string ExportValue
        {
            // Rebuilt on each read when settings exist and RowData has entries: values of
            // WriteToExport columns in SortOrder, each followed by '|', then trimmed of whitespace
            // and separators at both ends. Example: A="12", B=null gives "12||", trimmed to "12";
            // A=null, B="x" gives "x", while empty middle columns stay as "||". Blank results fall
            // back to Key.
            get
            {
                if (ColumnDisplaySettings != null)
                    if (RowData.Count > 0)
                    {
                        const char separatorChar = '|';
                        var resultstring = new StringBuilder();

                        foreach (var col in ColumnDisplaySettings.Values.OrderBy(x => x.SortOrder))
                        {
                            if (col.WriteToExport)
                            {
                                // The indexer throws KeyNotFoundException when a configured column
                                // is absent from RowData; a present null value becomes an empty
                                // string.
                                var value = RowData[col.ColumnName]?.ToString() ?? "";
                                resultstring.AppendFormat("{0}{1}", value, separatorChar);
                            }
                        }

                        _exportValue = resultstring.ToString().Trim().Trim(separatorChar).Trim();
                    }

                if (String.IsNullOrWhiteSpace(_exportValue))
                    _exportValue = Key;

                var res = _exportValue;
                return res;
            }
        }


        /// <summary>
        /// holt den Wert für den Text
        /// </summary>
        /// <remarks>
        /// Wenn <see cref="_text"/> null oder leer ist, wird der Wert aus <see cref="RowData"/> nach <see cref="ValueListColumnType.Text"/> durchsucht
        /// </remarks>
        public string Text
        {
            get
            {
                // Looked up only while the cached text is blank; once a non-blank value is found
                // it is kept, so later RowData changes don't reach it, while a missing or blank
                // column leaves it blank and the next read tries again.
                if (String.IsNullOrWhiteSpace(_text))
                {
                    object value;
                    if (GetColumnValuePerType(ValueListColumnType.Text, out value))
                    {
                        _text = value?.ToString() ?? "";
                    }
                }

                return _text;
            }
        }

        /// <summary>
        /// holt den Wert für den Value
        /// </summary>
        /// <remarks>
        /// Wenn <see cref="_value"/> null oder leer ist, wird der Wert aus <see cref="RowData"/> nach <see cref="ValueListColumnType.Value"/> durchsucht
        /// </remarks>
        public object Value
        {
            get
            {
                // Same lazy scheme as Text, keeping the raw object, which DecimalValue may later
                // replace by a parsed decimal.
                if (_value == null ||  (object)string.Empty == _value)
                {
                    object value;
                    if (GetColumnValuePerType(ValueListColumnType.Value, out value))
                    {
                        _value = value;
                    }
                }
                return _value;
            }
        }

        public decimal? DecimalValue
        {
            get
            {
                // The field is tested before the Value getter runs, so a row whose Value has not
                // been read yet returns null here even if RowData holds a value.
                if (_value == null ||  (object)string.Empty == _value) return null;

                if (Value is decimal?)
                {
                    return (decimal?)Value;
                }

                decimal res;
                // Removes '%', '€' and spaces, turns dots into commas and parses with the fixed
                // culture from GetCultureInfo(1031), not the thread culture; "12.5 %" becomes
                // "12,5" before parsing. A successful parse replaces _value, so later reads take
                // the decimal branch directly; a failure returns null and keeps the original
                // value.
                string temp = (Value?.ToString() ?? "").Replace("%", "").Replace("€", "").Replace(" ", "");

                CultureInfo culture = CultureInfo.GetCultureInfo(1031);
                temp = temp.Replace(".", ",");

                if (decimal.TryParse(temp, NumberStyles.Any, culture, out res))
                {
                    _value = res;
                    return res;
                }
                else
                {
                    return null;
                }
            }
        }
        

        /// <summary>
        /// Tries the column the parent maps to this type first; with no parent, no mapping or no
        /// such column in RowData, it falls back to a column named exactly "Text", "Key" or "Value"
        /// for those types. A present column counts as found even when its value is null.
        /// </summary>
        private bool GetColumnValuePerType(ValueListColumnType valueListColumnType, out object value)
        {
            if (_valuesPerColumnList != null && _valuesPerColumnList.ColumnsPerType.ContainsKey(valueListColumnType))
            {
                var text = _valuesPerColumnList.ColumnsPerType[valueListColumnType];
                if (GetByColumnName(out value, text)) return true;
            }

            if (valueListColumnType == ValueListColumnType.Text && GetByColumnName(out value, "Text")) return true;
            if (valueListColumnType == ValueListColumnType.Key && GetByColumnName(out value, "Key")) return true;
            if (valueListColumnType == ValueListColumnType.Value && GetByColumnName(out value, "Value")) return true;
            value = null;

            return false;
        }

        private bool GetByColumnName(out object value, string columnName)
        {
            if (RowData.ContainsKey(columnName))
            {
                value = RowData[columnName];
                return true;
            }
            value = null;
            return false;
        }

        public string KeyAndText
        {
            get
            {
                return string.Format("{0} {1}", Key, Text);
            }
        }

        public string KeyAndDisplayValue
        {
            get
            {
                return string.Format("{0} {1}", Key, DisplayValue);
            }
        }

        public override string ToString()
        {
            return DisplayValue;
        }

        /// <summary>
        /// verknüpft alle Columns mit gesetztem <see cref="ColumnDisplaySettings.VisibleInText"/>.
        /// </summary>
        public string DisplayValue
        {
            // Built like ExportValue but from VisibleInText columns and straight from
            // Parent.SearchCache, so settings assigned to the row through ColumnDisplaySettings
            // are not used here; blank results fall back to Key.
            get
            {
                if (null != Parent && Parent.SearchCache != null && Parent.SearchCache.ColumnDisplaySettings != null)
                    if (RowData.Count > 0)
                    {
                        const char separatorChar = '|';
                        var resultstring = new StringBuilder();

                        foreach (var col in Parent.SearchCache.ColumnDisplaySettings.Values.OrderBy(x => x.SortOrder))
                        {
                            if (col.VisibleInText)
                            {
                                var value = RowData[col.ColumnName]?.ToString() ?? "";
                                resultstring.AppendFormat("{0}{1}", value, separatorChar);//hier erfolgt der Eintrag bzw. Footprint auf die Oberfläche 
                            }
                        }

                        _displayValue =  resultstring.ToString().Trim().Trim(separatorChar).Trim();
                    }

                if (String.IsNullOrWhiteSpace(_displayValue))
                    _displayValue = Key;

                var res = _displayValue;
                return res;
            }
        }

      

        public string FullRowText
        {
            get
            {
                // Joins every configured column regardless of flags, in SortOrder; a blank result
                // falls back to DisplayValue and thereby to Key. The field isn't serialized, so a
                // deserialized row derives it again.
                if (null != Parent && Parent.SearchCache != null && Parent.SearchCache.ColumnDisplaySettings != null)
                    if (RowData.Count > 0)
                    {
                        const char separatorChar = '|';
                        var resultstring = new StringBuilder();

                        foreach (var col in Parent.SearchCache.ColumnDisplaySettings.Values.OrderBy(x => x.SortOrder))
                        {
                            var value = RowData[col.ColumnName]?.ToString() ?? "";
                            resultstring.AppendFormat("{0}{1}", value, separatorChar);
                        }

                        _fullRowText = resultstring.ToString().Trim().Trim(separatorChar).Trim();
                    }

                if (String.IsNullOrWhiteSpace(_fullRowText))
                    _fullRowText = DisplayValue;

                var res = _fullRowText;
                return res;
            }
        }

        /// <summary>
        /// holt den ersten Wert aus den RowData per columnName
        /// </summary>
        /// <param name="columnNames"></param>
        /// <returns></returns>
        public object TryGetRowData(params string[] columnNames)
        {
            // Names are tried in order, each first exactly and then case-insensitively; the first
            // hit ends the search. Example: names ("Nr", "Number") with RowData {"number": 5} miss
            // on "Nr" and match "Number" case-insensitively, returning 5. An exact match with a
            // null value stops and returns null, while a case-insensitive one with null is
            // skipped.
            object result = null;

            foreach (var columnName in columnNames)
            {
                if (RowData.Count == 0)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("RowData wurde nicht geladen!");
                }

                if (RowData.ContainsKey(columnName))
                {
                    result = RowData[columnName];
                    break;
                }

                if (RowData.FirstOrDefault(x => String.Equals(x.Key, columnName, StringComparison.InvariantCultureIgnoreCase)).Value != null)
                {
                    result = RowData.FirstOrDefault(x => string.Equals(x.Key, columnName, StringComparison.InvariantCultureIgnoreCase)).Value;
                    break;
                }
            }

            return result;
        }

        public object TryGetRowDataByInternalName(string internalNameOfField)
        {
            // Uses the first setting, in dictionary order, whose linked field name or column name
            // equals the argument, and returns that column's value even if null; no settings or no
            // match gives null.
            var v = ColumnDisplaySettings;
            if (v != null)
            {
                foreach (var columnDisplaySetting in v.Values)
                {
                    if (columnDisplaySetting.LinkedInternalNameOfField == internalNameOfField ||
                        columnDisplaySetting.ColumnName == internalNameOfField)
                    {
                        return TryGetRowData(columnDisplaySetting.ColumnName);
                    }
                }
            }

            return null;
        }


        public T TryGetRowDataByInternalName<T>(string internalNameOfField)
        {
            // A null lookup yields default(T), e.g. 0 for int; otherwise GetInternalValue<T>
            // converts the value.
            T result;
            var d = TryGetRowDataByInternalName(internalNameOfField);
            if (d != null)
            {
                result = d.GetInternalValue<T>();
            }
            else
            {
                result = default(T);
            }
            return result;
        }

        /// <summary>
        /// holt den ersten Wert aus den RowData per columnName
        /// </summary>
        /// <param name="columnNames"></param>
        /// <returns></returns>
        public T TryGetRowData<T>(params string[] columnNames)
        {
            T result;
            var d = TryGetRowData(columnNames);
            if (d != null)
            {
                result = d.GetInternalValue<T>();
            }
            else
            {
                result = default(T);
            }
            return result;
        }

        public bool Equals(ValueRow other)
        {
            // Identity is the list's internal name plus key; ClientId, Id, dummy flag and row data
            // are ignored, so rows from different clients with the same key are equal.
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other._internalNameOfValueList, _internalNameOfValueList) &&
                   Equals(other._key, _key);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(ValueRow)) return false;
            return Equals((ValueRow)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same two fields as Equals, so equal rows hash alike; both fields are
                // readonly, so the hash stays stable.
                return ((_internalNameOfValueList != null ? _internalNameOfValueList.GetHashCode() : 0) * 397) ^ (_key != null ? _key.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// The value becomes key, text, value and display value of a parentless row with an empty
        /// list name and Client.NonClientId, so any two dummies with the same value are equal.
        /// </summary>
        public static ValueRow CreateDummy(string strValue)
        {
            var columnNameOfKeyValue = String.Empty;
            var valRow = new ValueRow(columnNameOfKeyValue, strValue, Client.NonClientId);
            valRow.IsDummy = true;
            return valRow;
            
        }
    }
}
