/*
 * Holds a table column by column: each dictionary entry maps a column name to a list of cell
 * values, and the same index across all lists forms one row. A key column identifies rows, and
 * optional id and client-id columns supply a row's id and numeric client id. Lookups find a row
 * index by scanning one column's values as strings, then read every column at that index into a
 * ValueRow's RowData before calling StoreFromRowData. Row removal and merging add or remove at the
 * same position in every column so the lists stay the same length. ColumnsPerType maps column
 * roles to column names, and a search cache can be attached but is not serialized.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Domain.ValueObjects.ValueLists {
    [System.Serializable]
    public class ValuesPerColumnList : Dictionary<string, List<object>>, System.ICloneable {
        [System.NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValuesPerColumnList));

        private readonly string _internalNameOfValueList;
        private readonly string _keyColumnName;
        /// <summary>
        /// Role-to-column mapping; AddTypeMapping keeps the first name registered for each role.
        /// </summary>
        private readonly Dictionary<ValueListColumnType, string> _columnsPerType = new Dictionary<ValueListColumnType, string>();
        private string _idColumnName;
        private string _clientIdColumnName;
        [System.NonSerialized]
        private IDatabaseSearchCache _searchCache;
        
        private string _clientNoColumnName;

        /// <summary>
        /// A blank key column name is only logged; the instance is still built, and key-based
        /// lookups such as GetKeyValues then return empty results.
        /// </summary>
        public ValuesPerColumnList(
            string internalNameOfValueList,
            string keyColumnName,
            string idColumnName = "") {
            this._internalNameOfValueList = internalNameOfValueList;
            if (string.IsNullOrWhiteSpace(keyColumnName))
            {
                _log.Warn("KeyColumnName is Empty at " + internalNameOfValueList);
            }
            this._keyColumnName = keyColumnName;
            this._idColumnName = idColumnName;
        }

        public ValuesPerColumnList(
            string internalNameOfValueList,
            Dictionary<string, List<object>> entries,
            string keyColumnName,
            string idColumnName = "")
            : this(internalNameOfValueList, keyColumnName, idColumnName) {
            // Each column list is copied with ToList, so later row changes here do not alter the
            // caller's lists, though the cell objects themselves are shared.
            foreach (var kvPair in entries) {
                this.Add(kvPair.Key, kvPair.Value.ToList());
            }
        }

        /// <summary>
        /// Leaves the list name and key column name null, so GetKeyValues and NumberOfRows report
        /// no rows until columns are added under a key column.
        /// </summary>
        public ValuesPerColumnList() {
        }

        /// <summary>
        /// Restores columns from the serialized entry named "KeyValuePairs", then the list name,
        /// key column name and role mappings; a missing pairs entry yields no columns. Id,
        /// client-id and client-number column names are not among the written values, so they are
        /// null after deserialization.
        /// </summary>
        public ValuesPerColumnList(
            SerializationInfo info,
            StreamingContext context) {
            KeyValuePair<string, List<object>>[] serializedPairs = null;
            foreach (SerializationEntry entry in info) {
                if (entry.Name == "KeyValuePairs") {
                    serializedPairs = (KeyValuePair<string, List<object>>[])entry.Value;
                }
            }
            foreach (var pair in serializedPairs ?? new KeyValuePair<string, List<object>>[0]) {
                this.Add(pair.Key, pair.Value);
            }

            this._internalNameOfValueList =
            info.GetString("_internalNameOfValueList");
            this._keyColumnName =
                info.GetString("_keyColumnName");
            // The mappings were written as an array of pairs, so they are read back as that array
            // and re-added one by one.
            var columnsPerType = (KeyValuePair<ValueListColumnType, string>[])info.GetValue("_columnsPerType", typeof(object));
            foreach (var x in columnsPerType) {
                this._columnsPerType.Add(x.Key,x.Value);
            }
        }

        /// <summary>
        /// Writes the dictionary's own data first, then the three extra fields that the
        /// deserialization constructor reads back by the same names.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            info.AddValue("_internalNameOfValueList", _internalNameOfValueList);
            info.AddValue("_keyColumnName", _keyColumnName);
            info.AddValue("_columnsPerType", _columnsPerType.ToArray());
        }

        /// <summary>
        /// Builds a list with the same columns but no rows, the same client-id column and role
        /// mappings, and the same search cache object; the client-number column name is not carried
        /// over.
        /// </summary>
        public ValuesPerColumnList CreateEmptyCopy() {
            var copy = new ValuesPerColumnList(
                this.InternalNameOfValueList,
                this.KeyColumnName,
                this.IdColumnName);
            copy.ClientIdColumnName = this.ClientIdColumnName;
            foreach (var key in Keys) {
                copy.Add(key, new List<object>());
            }

            foreach (var columnsPerType in ColumnsPerType) {
                copy.ColumnsPerType.Add(columnsPerType.Key, columnsPerType.Value);
            }

            copy.SearchCache = SearchCache;
            return copy;
        }

        public string InternalNameOfValueList {
            get { return this._internalNameOfValueList; }
        }

        public string KeyColumnName {
            get { return this._keyColumnName; }
        }

        public string IdColumnName {
            get { return this._idColumnName; }
            set { this._idColumnName = value; }
        }

        public string ClientIdColumnName {
            get { return this._clientIdColumnName; }
            set { this._clientIdColumnName = value; }
        }

        public string ClientNoColumnName {
            get {
                return _clientNoColumnName;
            }
            set {
                _clientNoColumnName = value;
            }
        }

        /// <summary>
        /// Counts the key column's values, so it is 0 when no key column is set or present.
        /// </summary>
        public int NumberOfRows {
            get { return this.GetKeyValues().Count; }
        }

        public IDatabaseSearchCache SearchCache {
            get => _searchCache;
            set => _searchCache = value;
        }

        public Dictionary<ValueListColumnType, string> ColumnsPerType {
            get => _columnsPerType;
        }

        /// <summary>
        /// Column names in the dictionary's enumeration order, which is the order rows are filled
        /// in the lookup methods.
        /// </summary>
        public string[] GetColumnNames() {
            return this.Keys.Select(x => x).ToArray();
        }

        /// <summary>
        /// Returns every row's key as a string, with null cells mapped to "", in row order. An
        /// unset or absent key column gives an empty list; a key column present but holding a null
        /// list throws OperationCanceledException.
        /// </summary>
        public List<string> GetKeyValues() {
            if (string.IsNullOrEmpty(this.KeyColumnName))
                return new List<string>();
            if (!this.ContainsKey(this.KeyColumnName))
                return new List<string>();
            var keys = (List<object>)this[this.KeyColumnName];
            if (keys == null) {
                throw new System.OperationCanceledException("KeyColumnName " + this.KeyColumnName + " not found in " + this.InternalNameOfValueList);
            }
            return keys.Select(x => x?.ToString() ?? "").ToList();
        }

        /// <summary>
        /// Makes a row flagged as dummy for a key not in the table; it is built from the list's
        /// name rather than from this list, so no cell data is copied.
        /// </summary>
        public ValueRow CreateNonExistingValueRow(string key, int clientId) {
            var newRow = new ValueRow(this.InternalNameOfValueList, key, clientId);
            newRow.IsDummy = true;
            return newRow;
        }

        /// <summary>
        /// Finds the first row whose id cell equals the given id, then rebuilds that row. Returns
        /// null for a blank id, an id of "0", no match, or a match whose key cell is blank.
        /// </summary>
        public ValueRow GetEntryById(string id) {
            if (!string.IsNullOrWhiteSpace(id)) {
                var rowIndexForId = this.GetRowIndexForId(id);
                if (rowIndexForId >= 0) {
                    var key = this.GetKeyByRowIndex(rowIndexForId);
                    if (!string.IsNullOrWhiteSpace(key)) {
                        var clientIdForIndex = GetClientIdForIndex(rowIndexForId);
                        var row = new ValueRow(this, key, clientIdForIndex, id);
                        foreach (var curKey in this.Keys) {
                            var valueList = (List<object>)this[curKey];
                            var value = valueList[rowIndexForId];
                            row.RowData.Add(curKey, value);
                        }

                        if (row.RowData.Count > 0) {
                            row.StoreFromRowData();
                        }

                        return row;
                    }
                }
            }

            return null;
        }



        /// <summary>
        /// Null key cells come back as "", which GetEntryById treats as no row.
        /// </summary>
        private string GetKeyByRowIndex(int rowIndex) {
            var keys = (List<object>)this[this.KeyColumnName];
            var key = keys[rowIndex]?.ToString() ?? "";
            return key;
        }

        /// <summary>
        /// Resolves the first row whose key cell matches exactly, then fills a row with its id,
        /// client id and all cells; returns null for a blank key or no match.
        /// </summary>
        public ValueRow GetRowByKey(string key) {
            if (!string.IsNullOrWhiteSpace(key)) {
                var rowIndexForKey = this.GetRowIndexForKey(key);
                if (rowIndexForKey >= 0) {
                    var id = this.GetIdForIndex(rowIndexForKey);
                    var clientIdForIndex = GetClientIdForIndex(rowIndexForKey);
                    var row = new ValueRow(this, key, clientIdForIndex, id);
                    foreach (string curKey in this.Keys) {
                        var valueList = (List<object>)this[curKey];
                        var value = valueList[rowIndexForKey];
                        row.RowData.Add(curKey, value);
                    }

                    if (row.RowData.Count > 0) {
                        row.StoreFromRowData();
                    }

                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares each id cell as a string, with nulls as "", so "7" matches a stored int 7. "0"
        /// is always treated as no id and gives -1, as does an unset id column name.
        /// </summary>
        private int GetRowIndexForId(string idToSearch) {
            if (!string.IsNullOrWhiteSpace(this.IdColumnName))
            {
                if ( !string.IsNullOrWhiteSpace(idToSearch) ) 
                {
                    if (idToSearch == "0") return -1;
                    var ids = (List<object>)this[this.IdColumnName];
                    for (int i = 0; i < ids.Count; i++) {
                        string id = ids[i]?.ToString() ?? "";
                        if ( id == idToSearch ) {
                            return i;
                        }
                    }

                }
            }

            return -1;
        }

        /// <summary>
        /// Returns null when no id column is set or present, and "" when the row's id cell is null.
        /// </summary>
        private string GetIdForIndex(int rowIndexForKey) {
            if (!string.IsNullOrWhiteSpace(this.IdColumnName))
            {
                if ( this.ContainsKey(this.IdColumnName) )
                {
                    List<object> ids = (List<object>)this[this.IdColumnName];
                    string id = ids[rowIndexForKey]?.ToString() ?? "";
                    return id;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses the client-id cell as an int; for example a cell of 12 or "12" gives 12, while
        /// null, "abc" or an unset or missing client-id column gives Client.NonClientId.
        /// </summary>
        private int GetClientIdForIndex(int rowIndexForKey) {
            if (!string.IsNullOrWhiteSpace(this.ClientIdColumnName))
            {
                if ( this.ContainsKey(this.ClientIdColumnName) )
                {
                    List<object> ids = (List<object>)this[this.ClientIdColumnName];
                    string id = ids[rowIndexForKey]?.ToString() ?? "";
                    if (int.TryParse(id, out int idInt)) return idInt;
                }
            }

            return Client.NonClientId;
        }

        /// <summary>
        /// Builds one row per key-column entry in row order, including rows with blank keys; such
        /// rows take their id as key, which is null when no id column exists.
        /// </summary>
        public List<ValueRow> GetAllValueRows() {
            var allRows = new List<ValueRow>();
            var keys = (List<object>)this[this.KeyColumnName];
            int noKeyErrorCounter = 0;
            for (var i = 0; i < keys.Count; i++) {
                var id = this.GetIdForIndex(i);
                string key = keys[i]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(key)) {
                    // Counts blank-key rows only while error logging is on: rows 1 to 9 each log
                    // an error, the tenth logs a final message with the count, and later ones are
                    // silent.
                    if (_log.IsErrorEnabled) {
                        noKeyErrorCounter++;
                        if (noKeyErrorCounter < 10)
                        {
                            _log.Error($"{KeyColumnName} not set in {_internalNameOfValueList} for Row:{i}");
                        }
                        else if (noKeyErrorCounter == 10)
                        {
                            _log.Error($"{KeyColumnName} not set in {_internalNameOfValueList} for Row:{i} - Break after {noKeyErrorCounter} Entries");
                        }
                    }
                    key = id;
                }

                var clientIdForIndex = GetClientIdForIndex(i);
                var row = new ValueRow(this, key, clientIdForIndex, id);
                foreach (var curKey in this.Keys) {
                    var valueList = (List<object>)this[curKey];
                    var value = valueList[i];
                    row.RowData.Add(curKey, value);
                }

                if (row.RowData.Count > 0) {
                    row.StoreFromRowData();
                }

                allRows.Add(row);
            }

            return allRows;
        }

        /// <summary>
        /// Returns every row whose cell in the given column equals the search value as a string;
        /// rows with a blank key are left out. Because null cells compare as "", searching for ""
        /// also matches null cells.
        /// </summary>
        public List<ValueRow> GetByColumnValue(
            string columnToSearchIn,
            string searchValue) {
            var rowsForColumnName = new List<ValueRow>();
            var rowIndexesForColumnValue = this.GetRowIndexesForColumnValue(columnToSearchIn, searchValue);
            foreach (var rowIndex in rowIndexesForColumnValue) {
                string key = this[this.KeyColumnName][rowIndex]?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(key)) {
                    var id = this.GetIdForIndex(rowIndex);
                    var clientIdForIndex = GetClientIdForIndex(rowIndex);
                    var row = new ValueRow(this, key, clientIdForIndex, id);
                    foreach (var curKey in this.Keys) {
                        var valueList = (List<object>)this[curKey];
                        var value = valueList[rowIndex];
                        row.RowData.Add(curKey, value);
                    }

                    if (row.RowData.Count > 0) {
                        row.StoreFromRowData();
                    }

                    rowsForColumnName.Add(row);
                }
            }

            return rowsForColumnName;
        }

        /// <summary>
        /// Stops at the first matching key, so with duplicate keys only the earliest row is
        /// reachable through GetRowByKey.
        /// </summary>
        private int GetRowIndexForKey(string key) {
            var index = -1;
            var rowForColumnIndex = this.GetRowIndexesForColumnValue(this.KeyColumnName, key, true);
            if (rowForColumnIndex.Any()) {
                index = rowForColumnIndex.First();
            }

            return index;
        }

        /// <summary>
        /// Compares with string equality, so matching is exact and case-sensitive; a column name
        /// not in the dictionary makes the indexer throw KeyNotFoundException. With
        /// breakOnFirstMatch the result holds at most one index.
        /// </summary>
        private List<int> GetRowIndexesForColumnValue(
            string columnName,
            string valueToSearchFor,
            bool breakOnFirstMatch = false) {
            var list1 = (List<object>)this[columnName];
            var rowIndexes = new List<int>();
            for (var i = 0; i < list1.Count; i++) {
                string value = list1[i]?.ToString() ?? "";
                if (value == valueToSearchFor) {
                    rowIndexes.Add(i);
                    if (breakOnFirstMatch) {
                        break;
                    }
                }
            }

            return rowIndexes;
        }

        /// <summary>
        /// The first column registered for a role wins; a later mapping for the same role is
        /// ignored, and only reported to debug output while a debugger is attached.
        /// </summary>
        public void AddTypeMapping(string columnName, ValueListColumnType valueListColumnType) {
            if (!this.ColumnsPerType.ContainsKey(valueListColumnType)) {
                this.ColumnsPerType.Add(valueListColumnType, columnName);
            }
            else {
                if (System.Diagnostics.Debugger.IsAttached) {
                    var keyColumnName = this.ColumnsPerType[valueListColumnType];
                    System.Diagnostics.Debug.WriteLine("This would override " + keyColumnName + " with " + columnName);
                }
            }
        }

        /// <summary>
        /// Removes only the first row whose key equals the given key, taking out that index from
        /// every column so the rows stay aligned; an unknown key changes nothing.
        /// </summary>
        public void RemoveRowsPerKey(string key) {
            var indexForItem = this.GetKeyValues().FindIndex(x => x == key);
            if (indexForItem < 0) return;
            foreach (var colEntry in this) {
                colEntry.Value.RemoveAt(indexForItem);
            }
        }

        /// <summary>
        /// Appends rows from another list, walking its key column while index tracks the source
        /// row. The source must hold every column of this list, since each appended cell is read
        /// from the source column of the same name.
        /// </summary>
        public void Add(
            ValuesPerColumnList entryByKey,
            bool groupResultsByKey) {
            if (entryByKey == null)
                throw new System.ArgumentNullException("entryByKey");
            int index = 0;
            foreach (var newKeyValue in entryByKey[KeyColumnName]) {
                // Null keys skip all duplicate checks and are always appended.
                if (newKeyValue != null) {
                    var list = (List<object>)this[this.KeyColumnName];
                    // Contains uses object equality, so an incoming int 5 does not match a stored
                    // string "5" here. Rows appended earlier in this loop count as existing, so
                    // repeated keys within the source are filtered too.
                    if (list.Contains(newKeyValue)) {
                        if (groupResultsByKey) {
                            index++;
                            continue;
                        }

                        // Without a client-id column, a key already present is skipped even when
                        // not grouping by key.
                        if (string.IsNullOrEmpty(this.ClientIdColumnName)) {
                            index++;
                            continue;
                        }

                        string newClientIdValue = entryByKey[this.ClientIdColumnName][index]?.ToString() ?? "";
                        string newValueString = newKeyValue != null ? newKeyValue.ToString() : null;
                        if (newValueString == null) {
                            newValueString = "";
                        }

                        // Example: this list has key "A" for client "1"; an incoming "A" for
                        // client "2" is appended, while "A" for client "1" is skipped.
                        if (this.RowWithKeyForClientExists(newValueString, newClientIdValue) ) {
                            index++;
                            continue;
                        }
                    }
                }

                foreach (var key in this.Keys) {
                    var list = (List<object>)this[key];
                    var list2 = (List<object>)entryByKey[key];
                    object obj = list2[index];
                    list.Add(obj);
                }

                index++;
            }

        }

        /// <summary>
        /// Scans the key column and, for each matching key, compares the client-id cell at the same
        /// index as a string, nulls as "".
        /// </summary>
        private bool RowWithKeyForClientExists(string keyToCheck, string clientId) {
            var index = 0;
            foreach (var key in this[this.KeyColumnName]) {
                if ((key?.ToString() ?? "") == keyToCheck) {
                    if ((this[this.ClientIdColumnName][index]?.ToString() ?? "") == clientId) {
                        return true;
                    }
                }

                index++;
            }

            return false;
        }

        /// <summary>
        /// Removes the same position from every column so row alignment is kept; an index outside
        /// any column's range makes that column's RemoveAt throw.
        /// </summary>
        public void RemoveRowAtIndex(int rowIndexToRemove) {
            foreach (var column in this) {
                column.Value.RemoveAt(rowIndexToRemove);
            }
        }

        /// <summary>
        /// Copies every column into a new list, sharing the cell objects; unlike CreateEmptyCopy it
        /// carries over only the list name, key and id column names, not the client-id column, role
        /// mappings or search cache.
        /// </summary>
        public object Clone() {
            var clone = new ValuesPerColumnList(
                this.InternalNameOfValueList,
                this.KeyColumnName,
                this.IdColumnName);
            foreach (var column in this) {
                clone.Add(column.Key, column.Value.ToList());
            }
            return clone;
        }

        /// <summary>
        /// Returns null for a negative index; an index at or past the row count throws from the
        /// list indexer. Unlike GetEntryById, a blank key cell still yields a row, with "" as its
        /// key.
        /// </summary>
        public ValueRow GetRowByIndex(int rowIndex) {
            if (rowIndex >= 0) {
                var id = this.GetIdForIndex(rowIndex);
                var clientIdForIndex = GetClientIdForIndex(rowIndex);

                var keys = (List<object>)this[KeyColumnName];
                string key = keys[rowIndex]?.ToString() ?? "";

                var row = new ValueRow(this, key, clientIdForIndex, id);
                foreach (var valueColumn in Keys) {
                    if (rowIndex < 0) continue;
                    var valueList = (List<object>)this[valueColumn];
                    var value = valueList[rowIndex];
                    row.RowData.Add(valueColumn, value);
                }

                if (row.RowData.Count > 0) {
                    row.StoreFromRowData();
                }

                return row;
            }

            return null;
        }
    }
}
