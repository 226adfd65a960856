/*
 * Models a table of columns and rows plus a ValueListDescription that tags columns with roles such
 * as key, value or synonyms, which role lookups turn into column indexes. Columns are found by
 * ColumnIndex or name, and rows hold values keyed by ColumnIndex. Adding, updating and resetting
 * set the New, Modified or Deleted state on columns and rows instead of only changing the lists.
 * Clone goes through WriteDataTo, which copies scalar fields and fills new lists with element
 * clones. Equality is a field-by-field CompareTo that walks columns and rows by position. Failed
 * name lookups return -1, and their warnings are logged once per distinct message through
 * _loggedMessages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.Entities.Recognition.ValueLists
{
    [Serializable]
    public sealed class ValueList : EntityBase, ICloneable, IValueList
    {
        #region fields

        /// <summary>
        /// Starts true and is still copied, compared and hashed even though its property is marked
        /// obsolete.
        /// </summary>
        private bool _cacheData = true;
        private int _clientId;
        private List<ValueListColumn> _columns;
        private string _customNormalizer;
        private string _displayname;
        private string _name;
        private bool _normalize;
        private List<ValueListRow> _rows;
        private int _supplierId;
        private ValueListDescription _valueListDescription;
        /// <summary>
        /// Not serialized, so after deserialization the field is null; InitLoggedMessages recreates
        /// it before each use, which is why the null check there is needed.
        /// </summary>
        [NonSerialized]
        private List<string> _loggedMessages = new List<string>();
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueList));

        #endregion

        #region settings

        /// <summary>
        ///     Valuelist Description
        /// </summary>
        public ValueListDescription ValueListDescription
        {
            get { return _valueListDescription; }
            set { _valueListDescription = value; }
        }

        /// <summary>
        ///     Get the list of columns in the valuelist
        /// </summary>
        public List<ValueListColumn> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        /// <summary>
        ///     Get the name of the valuelist
        ///     in the case of groupedValueLists this is the columnname
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        ///     Get the custom Normalizer
        /// </summary>
        public string CustomNormalizer
        {
            get { return _customNormalizer; }
            set { _customNormalizer = value; }
        }

        /// <summary>
        ///     Check if the data is initially loaded to the client (true) or queried for each time
        /// </summary>
        [Obsolete("Use Propety on ValueListDescription instead")]
        public bool CacheData
        {
            get { return _cacheData; }
            set { _cacheData = value; }
        }

        /// <summary>
        ///     Normalize Results
        /// </summary>
        public bool Normalize
        {
            get { return _normalize; }
            set { _normalize = value; }
        }

        /// <summary>
        ///     Get the count of rows in the valuelist
        /// </summary>
        public int RowCount { get; set; } = -1;

        /// <summary>
        ///     SupplierId
        /// </summary>
        public int SupplierId
        {
            get { return _supplierId; }
            set { _supplierId = value; }
        }

        #endregion

        #region constructor

        /// <summary>
        ///     Create new ValueList with id
        /// </summary>
        /// <param name="id"></param>
        public ValueList(int id)
        {
            // Columns stays null after construction. AddColumn, UpdateColumn and the dictionary
            // AddValue overloads dereference it, so Columns must be assigned first; _rows, in
            // contrast, is created on demand by RowsForDb and AddValue.
            Id = id;
        }

        /// <summary>
        ///     Create new ValueList
        /// </summary>
        public ValueList()
            : this(0)
        {
        }

        #endregion

        #region properties

        /// <summary>
        ///     Check if List was modified during the Session
        /// </summary>
        public bool Changed { get; set; }

        /// <summary>
        ///     the id of the list that this column belongs to
        /// </summary>
        public int RelatedValueListId { get; set; }

        /// <summary>
        ///     true if ValueList is a Column in another VL
        /// </summary>
        public bool IsGroupedValueList { get; set; }

        /// <summary>
        ///     Name of the Valuelist inside Learning DB
        ///     (needs to be Uniqued within one Engineering DB)
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        ///     Friendly Name of the Valuelist
        /// </summary>
        public string Displayname
        {
            get
            {
                // An empty display name falls back to Name and that value is stored, so later
                // changes to Name do not show here until Displayname is set to null or empty
                // again.
                if (string.IsNullOrEmpty(_displayname))
                    _displayname = Name;
                return _displayname;
            }
            set { _displayname = value; }
        }

        /// <summary>
        ///     Get or set the Valuelist type
        /// </summary>
        public ValueListType.Value ListType
        {
            get { return _listType; }
            set { _listType = value; }
        }

        /// <summary>
        ///     Check if the list has synonyms enabled
        /// </summary>
        public bool HasSynonyms
        {
            // Dereferences ValueListDescription without a null check, so this throws when no
            // description is set.
            get { return ValueListDescription.GetByColumnType(ValueListColumnType.Synonyms) != null; }
        }

        /// <summary>
        /// Contains the valuelist data for the databse
        /// onlny used for export / import
        /// </summary>
        public List<ValueListRow> RowsForDb
        {
            get
            {
                // Created on first read so callers never get null; a read also turns a null _rows
                // into an empty list, which changes the outcome of CompareTo, where null and empty
                // lists are unequal.
                if (_rows == null)
                {
                    _rows = new List<ValueListRow>();
                }
                return _rows;
            }
            set { _rows = value; }
        }


        /// <summary>
        /// Check if the local cache of the valuelist is initializied
        /// in this case the cooldown is not checked because it is used to update tha database
        /// </summary>
        public DateTime DateOfLocalCache { get; set; }

        /// <summary>
        /// Defaults to SimpleList; WriteDataTo copies it but CompareTo and GetHashCode ignore it.
        /// </summary>
        private ValueListType.Value _listType = ValueListType.Value.SimpleList;

        private bool _allowNonListValues = false;

        /// <summary>
        /// Check if the client can put non list values in the input fields
        /// </summary>
        public bool AllowNonListValues
        {
            get
            {
                return _allowNonListValues;
            }

            set
            {
                _allowNonListValues = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        ///     Get a Clone of the valuelist including all columns and rows
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            ValueList res = new ValueList();
            WriteDataTo(res);
            return res;
        }

        public void ResetIdAfterClone()
        {
            // Gives every row and column Id -1 and state New, and the list itself Id -1, so the
            // copy no longer carries the source's ids; both _rows and _columns must be non-null
            // here.
            _rows.ForEach(x => x.Id = -1);
            _rows.ForEach(x => x.State = ValueListElementDataState.New);

            _columns.ForEach(x => x.Id = -1);
            _columns.ForEach(x => x.State = ValueListElementDataState.New);

            Id = -1;
        }

        /// <summary>
        ///     Add a Column to the ValueList
        /// </summary>
        /// <param name="column"></param>
        public void AddColumn(ValueListColumn column)
        {
            // Rejects a column whose incoming ColumnIndex or case-insensitive name is already
            // present; the check uses the index the column arrives with, before ColIndex is
            // assigned below.
            if (_columns.Any(v => (v.ColumnIndex == column.ColumnIndex || v.ColumnName.Equals(column.ColumnName, StringComparison.OrdinalIgnoreCase))))
                throw new InvalidOperationException("Die Spalte existiert bereist");

            // Numbering continues after the highest existing ColumnIndex: with indexes 0, 1 and 4
            // the new column gets ColIndex 5, so gaps are not reused.
            if (_columns.Count == 0)
                column.ColIndex = 0;
            else
                column.ColIndex = _columns.Max(v => v.ColumnIndex) + 1;

            _columns.Add(column);
            column.State = ValueListElementDataState.New;
        }

        /// <summary>
        ///     Add a Column with this name to ValueList
        /// </summary>
        /// <param name="columnName"></param>
        public void AddColumn(string columnName)
        {
            ValueListColumn column = new ValueListColumn();
            column.ColumnName = columnName;
            AddColumn(column);
        }

        /// <summary>
        ///     Update an existing column with a new name
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="newName"></param>
        public void UpdateColumn(int columnIndex, string newName)
        {
            // Deleted columns are skipped; if two live columns share the index SingleOrDefault
            // throws, and if none matches nothing happens and no error is raised.
            ValueListColumn column =
                _columns.SingleOrDefault(v => (v.ColumnIndex == columnIndex && v.State != ValueListElementDataState.Deleted));
            if (column != null)
            {
                column.ColumnName = newName;
                column.State = ValueListElementDataState.Modified;
            }
        }

        /// <summary>
        ///     Get the name of the column at the specified index
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public string GetColumnName(int columnIndex)
        {
            // Unlike UpdateColumn, this also finds columns in the Deleted state; an unknown index
            // gives null.
            var column = _columns.FirstOrDefault(v => v.ColumnIndex == columnIndex);
            if (column != null)
                return column.ColumnName;
            return null;
        }

        public string GetInternalColumnName(int columnIndex)
        {
            var column = _columns.FirstOrDefault(v => v.ColumnIndex == columnIndex);
            if (column != null)
            {
                // Without a database connection the internal name is built from ColIndex, for
                // example ColIndex 2 gives "Value2"; with one, the column's own name is returned.
                // A null ValueListDescription throws here.
                if (!ValueListDescription.UseDbConnection)
                {
                    return "Value" + column.ColIndex;
                }
                else return column.ColumnName;
            }
            return null;
        }

        /// <summary>
        ///     Get the index of the column with the specified name
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public int GetColumnIndex(string columnName, bool silent = true)
        {
            // A list without columns answers -1 before any logging happens.
            if (_columns == null)
                return -1;
            var column =
                _columns.FirstOrDefault(v => string.Equals(v.ColumnName, columnName, StringComparison.OrdinalIgnoreCase));
            if (column != null)
            {
                return column.ColumnIndex;
            }
            else
            {
                // Logging only happens when the caller passes silent as false. Identical messages
                // are remembered per instance, so repeated failed lookups for the same name warn
                // once.
                if (!silent)
                {
                    string columns = string.Join(";", _columns.Select(x => x.ColumnName));


                    if (_log.IsWarnEnabled)
                    {
                        var logMessage = "Can not find '" + columnName + "' for " + Name + "  in ValueList. Possible Columns: " + columns;
                        this.InitLoggedMessages();

                        if (!_loggedMessages.Contains(logMessage))
                        {
                            this._loggedMessages.Add(logMessage);
                            _log.Warn(logMessage);
                        }
                    }
                }
                return -1;
            }
        }

        private void InitLoggedMessages()
        {
            if (this._loggedMessages == null)
                this._loggedMessages = new List<string>();
        }

        /// <summary>
        /// Tries the names in order and returns the first index found, so earlier names take
        /// priority. Each single-name call below resolves to the silent overload, so only one
        /// combined warning is written, and only when no name matches.
        /// </summary>
        public int GetColumnIndex(params string[] columnNames)
        {
            foreach (var columnName in columnNames)
            {
                var index = this.GetColumnIndex(columnName);
                if (index >= 0)
                    return index;
            }
            if (_log.IsWarnEnabled)
            {
                string columns = string.Join(";", _columns.Select(x => x.ColumnName));
                var logMessage = "Can not find Column " + string.Join(",", columnNames) + " for " + Name + " in ValueList. Possible Columns: " + columns;

                this.InitLoggedMessages();

                if (!_loggedMessages.Contains(logMessage))
                {
                    this._loggedMessages.Add(logMessage);
                    _log.Warn(logMessage);
                }
            }
            return -1;
        }

        /// <summary>
        ///     Add a row to the ValueList
        /// </summary>
        /// <param name="val"></param>
        public void AddValue(ValueListRow val)
        {
            // Any state the row had before is overwritten with New.
            val.State = ValueListElementDataState.New;

            if (_rows == null)
            {
                _rows = new List<ValueListRow>();
            }

            _rows.Add(val);
        }

        public void AddValue(Dictionary<string, string> columnValues)
        {
            var row = new ValueListRow();
            foreach (var pair in columnValues)
            {
                // Names must match exactly, including case, although AddColumn's duplicate check
                // ignores case. An unknown name throws, and the partly built row is then dropped
                // without being added.
                var column = _columns.SingleOrDefault(v => v.ColumnName.Equals(pair.Key));
                if (column == null) 
                {
                    throw new InvalidOperationException("Eine oder mehrere der benannten Spalten existieren nicht");
                }
                row.Values.Add(column.ColumnIndex, pair.Value);
            }
            this.AddValue(row);
        }

        public void AddValue(Dictionary<string, string> columnValues, int clientId)
        {
            // Zero or negative ids are rejected with an ArgumentNullException naming clientId.
            if (clientId <= 0)
            {
                throw new ArgumentNullException("clientId");
            }

            var row = new ValueListRow {ClientId = clientId};
            foreach (var pair in columnValues)
            {
                var column = _columns.SingleOrDefault(v => v.ColumnName.Equals(pair.Key));
                if (column == null)
                    throw new InvalidOperationException("Eine oder mehrere der benannten Spalten existieren nicht");
                row.Values.Add(column.ColumnIndex, pair.Value);
            }
            AddValue(row);
        }

        /// <summary>
        ///     Gets the string representation of the column
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Displayname;
        }

        #region compare

        /// <summary>
        ///     Compare ValueList with other ValueList
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool CompareTo(ValueList other)
        {
            // Checks fields in order and stops at the first difference. ListType, Displayname,
            // SupplierId, AllowNonListValues, IsGroupedValueList, Changed and DateOfLocalCache are
            // not compared. Columns and rows are matched by position, so the same elements in a
            // different order make the lists unequal, and a null list never equals an empty one.
            if (other == null) return false;
            if (other.Id != Id) return false;
            if (other.LastChangeOn != LastChangeOn) return false;
            if (other.Name != Name) return false;
            if (other._cacheData != _cacheData) return false;
            if (other._customNormalizer != _customNormalizer) return false;
            if (other._normalize != _normalize) return false;
            if (_columns == null && other._columns != null) return false;
            if (_rows == null && other._rows != null) return false;
            if (_columns != null && other._columns == null) return false;
            if (_rows != null && other._rows == null) return false;
            if (_columns != null)
            {
                // The counts must match first so that other._columns[index] stays in range in the
                // loop below.
                if (_columns.Count != other._columns.Count)
                    return false;
                int index = 0;
                foreach (ValueListColumn column in _columns)
                {
                    if (!column.CompareTo(other._columns[index]))
                        return false;
                    index++;
                }
            }
            if (RelatedValueListId != other.RelatedValueListId)
                return false;

            if (!string.Equals(InternalName, other.InternalName, StringComparison.Ordinal))
                return false;

            if (_rows != null)
            {
                if (_rows.Count != other._rows.Count)
                    return false;
                int index = 0;
                foreach (ValueListRow valueListRow in _rows)
                {
                    if (!valueListRow.CompareTo(other._rows[index]))
                        return false;
                    index++;
                }
            }
            if (ValueListDescription == null && other.ValueListDescription != null)
                return false;
            if (ValueListDescription != null && other.ValueListDescription == null)
                return false;
            if (ValueListDescription != null)
            {
                if (!ValueListDescription.CompareTo(other.ValueListDescription))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reached only from Equals(object) after the type check, and forwards to CompareTo.
        /// </summary>
        private bool Equals(ValueList other)
        {
            if (other == null)
                return false;
            return CompareTo(other);
        }

        /// <summary>
        ///     Override Equals with ValueListCompare
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The class is sealed, so the type test is enough to decide that both sides share the
            // same set of fields.
            return obj is ValueList && Equals((ValueList)obj);
        }

        public override int GetHashCode()
        {
            // Uses 397 as a multiplier and XOR to mix the fields, in unchecked int arithmetic.
            // Only simple fields that CompareTo also checks contribute, so equal lists hash alike.
            int hashCode = _cacheData.GetHashCode();
            hashCode = (hashCode * 397) ^ Id;
            hashCode = (hashCode * 397) ^ (_customNormalizer != null ? _customNormalizer.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (_name != null ? _name.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ _normalize.GetHashCode();
            hashCode = (hashCode * 397) ^ RelatedValueListId;
            hashCode = (hashCode * 397) ^ (InternalName != null ? InternalName.GetHashCode() : 0);
            return hashCode;
        }

        #endregion

        /// <summary>
        ///     Copy all data to targetobject
        /// </summary>
        /// <param name="target"></param>
        public void WriteDataTo(ValueList target)
        {
            // Overwrites the target's scalar fields directly; RowCount is not copied, so a clone
            // made by Clone keeps its default of -1.
            target._normalize = _normalize;
            target._name = _name;
            target.Id = Id;
            target._cacheData = _cacheData;
            target._customNormalizer = _customNormalizer;
            target.LastChangeOn = LastChangeOn;
            target.Changed = Changed;
            target._displayname = _displayname;
            target.RelatedValueListId = RelatedValueListId;
            // DateOfLocalCache is not copied, so a clone starts with its default or with the
            // target's existing value.
            target.SupplierId = _supplierId;
            target.InternalName = InternalName;
            target.AllowNonListValues = AllowNonListValues;
            target.ListType = ListType;
            target.IsGroupedValueList = IsGroupedValueList;

            // When the source's description, rows or columns are null, the target's existing
            // values are left in place. Clone always passes a fresh target, so there the fields
            // simply stay null.
            if (_valueListDescription != null)
            {
                target._valueListDescription = (ValueListDescription)_valueListDescription.Clone();
            }
            if (_rows != null)
            {
                target._rows = new List<ValueListRow>();
                foreach (ValueListRow valueListRow in _rows)
                {
                    target._rows.Add((ValueListRow)valueListRow.Clone());
                }
            }
            if (_columns != null)
            {
                target.Columns = new List<ValueListColumn>();
                foreach (ValueListColumn valueListColumn in _columns)
                {
                    target._columns.Add((ValueListColumn)valueListColumn.Clone());
                }
            }
        }

        public List<string> GetValuesBySynonym(string text)
        {
            List<string> result = new List<string>();
            // Null or empty text gives an empty list. Without a value column in the description a
            // warning is logged and the empty list is returned.
            if (string.IsNullOrEmpty(text))
                return result;
            var valCol = this.GetValueColumn();
            if (valCol == null)
            {
                _log.WarnFormat("No Value Column defined!");
                return result;
            }
            int valColIdx = this.GetColumnIndex(valCol.ColumnName);
            var synColumn = this.GetSynColumn();
            if (synColumn != null)
            {
                int sourceIndex = this.GetColumnIndex(synColumn.ColumnName);
                // Rows in every state, including Deleted, are searched; a row without a synonym
                // column entry or with an empty one is skipped.
                foreach (ValueListRow row in this._rows)
                {
                    if (row.Values.ContainsKey(sourceIndex))
                    {
                        string s = (((object)row.Values[sourceIndex]) ?? "").ToString();
                        if (!string.IsNullOrEmpty(s))
                        {
                            List<string> list2 = s.GetSynonyms();

                            foreach (string str1 in list2)
                            {
                                string inputSyn = str1.Trim();
                                // The comparison ignores case through ToUpper on both sides, after
                                // trimming the synonym. The break stops after the first match, so
                                // each row adds its value at most once; for example, a synonym "
                                // abc " matches the text "ABC".
                                if (inputSyn.ToUpper() == text.ToUpper())
                                {
                                    string s1 = (((object)row.Values[valColIdx]) ?? "").ToString();
                                    result.Add(s1);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        private ValueListColumnDescription GetSynColumn()
        {
            // The first column description tagged with the role wins if several carry it; the same
            // holds for the value and key lookups below, and all of them require a non-null
            // description.
            var synonymsColumn = this._valueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Synonyms);
            return synonymsColumn;
        }

        private ValueListColumnDescription GetValueColumn()
        {
            var valueColumn = this._valueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Value);
            return valueColumn;
        }

        private ValueListColumnDescription GetKeyColumn()
        {
            var column = this._valueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Key);
            return column;
        }

        public string GetKeyColumnName()
        {
            // Returns null when no key column is described.
            var column = GetKeyColumn()?.ColumnName;
            return column;
        }

        public int GetColumnIndex(ValueListColumnType valueListColumnType)
        {
            // Translates a column role into an index in two hops, role to name through the
            // description and then name to index. The result is -1 when the role is not described,
            // its name is blank, or no column carries that name.
            var columnDescription = this.ValueListDescription.GetByColumnType(valueListColumnType);
            if (columnDescription != null)
            {
                var columnName = columnDescription.ColumnName;
                if (!string.IsNullOrWhiteSpace(columnName))
                {
                    var columnIndex = this.GetColumnIndex(columnName);
                    return columnIndex;
                }
            }
            return -1;
        }

        public ValueListColumn GetColumnByColumnIndex(int columnIndex)
        {
            // Includes deleted columns and returns null when nothing matches.
            return this.Columns.FirstOrDefault(column => column.ColumnIndex == columnIndex);
        }


        public void ResetConfig()
        {
            // Replaces the description outright. A list with a positive Id keeps its columns but
            // marks each one Deleted, while any other list simply gets an empty column list.
            this.ValueListDescription = new ValueListDescription();
            
            if(this.Id > 0)
            {
                foreach (var column in this.Columns)
                {
                    column.State = ValueListElementDataState.Deleted;
                }
            }
            else
            {
                this.Columns = new List<ValueListColumn>();
            }

            
            // RowsForDb creates _rows when it is null, so this check never fails on null. Rows are
            // kept in the list and only marked Deleted, and an error is logged.
            if(this.RowsForDb.Any())
            {
                _log.Error("Rows in " + this.Name + " will be deleted. New Import ist required");
                foreach (var row in RowsForDb)
                {
                    row.State = ValueListElementDataState.Deleted;
                }
            }
            
        }

        /// <summary>
        /// Compares the local-cache time plus the description's cooldown against local time.
        /// </summary>
        public bool IsCacheCooldownExpired()
        {
            //no automatic cachejobs for custom valuelists
            if (this.ValueListDescription == null)
            {
                return false;
            }

            int seconds = this.ValueListDescription.CheckForCacheUpdateCooldownInSeconds;
            // A zero or negative cooldown is treated as one second.
            if (seconds <= 0)
                seconds = 1;

            // A cooldown of 60 with a cache time of 10:00:00 expires after 10:01:00. If
            // DateOfLocalCache was never set it stays DateTime.MinValue, so the cooldown counts as
            // expired at once.
            bool expired = this.DateOfLocalCache.AddSeconds(seconds) < DateTime.Now;

            return expired;
        }

        #endregion

        #region methods

        public ValueListColumn GetColumnByName(string columnName)
        {
            // The match is case-sensitive, unlike the case-insensitive GetColumnIndex(string); it
            // includes deleted columns and returns null when none match.
            return this.Columns.Find(column => column.ColumnName.Equals(columnName));
        }


        #endregion
    }

    public class ValueListRowMatch
    {
        /// <summary>
        /// Pairs a key and a text with the row they belong to. ToString prints Key under the label
        /// Value.
        /// </summary>
        public ValueListRowMatch(string key, string text, IValueRow valueRow)
        {
            Key = key;
            Text = text;
            ValueRow = valueRow;
        }
        public string Key { get; set; }
        public string Text { get; set; }
        public IValueRow ValueRow { get; set; }

        public override string ToString()
        {
            return String.Format("ValueRow: {0}, Text: {1}, Value: {2}", ValueRow, Text, Key);
        }
    }
}
