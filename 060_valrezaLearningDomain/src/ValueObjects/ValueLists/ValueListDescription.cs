/*
 * Holds the configuration of a value list: its column descriptions, whether rows come from a
 * database table, caching and cache-check timing, a default value and client filtering. Clone
 * delegates to WriteDataTo, which copies settings through the getters and gives the target its own
 * clones of the connection and of every column. CompareTo compares settings first and then columns
 * by position, while Equals and GetHashCode work on raw fields and compare the column list by
 * reference. CheckForErrors validates the setup and closes the connection it opens in a finally
 * block. The static DoNotCacheWhileInUpdate overrides CacheData for all instances at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Data;


namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    [Serializable]
    [XmlRoot("ValueListDescription", Namespace = "valreza.Learning.Domain.ValueObjects.ValueLists")]
    public class ValueListDescription : ICloneable
    {
       /// <summary>
       /// Shared by every instance: while true, CacheData reads false everywhere without touching
       /// the stored flags, which also makes IsCacheCheckRequired return true for each description
       /// that has CheckForCacheUpdate set.
       /// </summary>
       [NonSerialized]
       public static bool DoNotCacheWhileInUpdate = false;
        #region Felder

        private string _defaultValue;

        /// <summary>
        /// Null means no decision has been made; binary serialization skips it, but XmlSerializer
        /// still writes it through the public CanFilterByClientId property.
        /// </summary>
        [NonSerialized]
        private bool? _canFilterByClientId;
        private bool _cacheData = true;

        public bool CacheData
        {
            get
            {
                // The static switch wins; the stored value is kept and shows again once the switch
                // is reset.
                if (DoNotCacheWhileInUpdate) return false;
                return _cacheData;
            }
            set { _cacheData = value; }
        }

        public bool CheckForCacheUpdate { get; set; }

        private List<ValueListColumnDescription> _valueListColumnDescriptions = new List<ValueListColumnDescription>();

        private int _checkForCacheUpdateCooldownInSeconds = 5;

        public int CheckForCacheUpdateCooldownInSeconds
        {
            get
            {
                // Zero or negative values are replaced by 5 and written back on read, so after
                // setting 0 the getter, WriteDataTo and CompareTo all see 5, while Equals and
                // GetHashCode, which read the field, see 5 only once the getter has run.
                if (_checkForCacheUpdateCooldownInSeconds <= 0)
                {
                    _checkForCacheUpdateCooldownInSeconds = 5;
                }
                return _checkForCacheUpdateCooldownInSeconds;
            }
            set { _checkForCacheUpdateCooldownInSeconds = value; }
        }

        /// <summary>
        /// MinValue marks that no check has run; default(DateTime) is the same value, so a
        /// binary-deserialized instance, which skips this field, starts in that state too.
        /// </summary>
        [NonSerialized]
        private DateTime _lastCacheCheckRun = DateTime.MinValue;

        public DateTime LastCacheCheckRun
        {
            get { return _lastCacheCheckRun; }
            set { _lastCacheCheckRun = value; }
        }

        #endregion
        #region Props

        /// <summary>
        /// Rules apply in order: checking off gives false; caching off, including through the
        /// static switch, or no recorded run gives true; otherwise true only after the cooldown.
        /// Example: last run 10:00:00 with cooldown 5 gives false at 10:00:04 and true after
        /// 10:00:05, the comparison against local DateTime.Now being strict. The getter never sets
        /// LastCacheCheckRun, so it keeps returning true until that property is updated.
        /// </summary>
        public bool IsCacheCheckRequired
        {
            get
            {
                if (!CheckForCacheUpdate) return false;
                if (!CacheData) return true;
                if (LastCacheCheckRun == DateTime.MinValue) return true;
                if ((LastCacheCheckRun.AddSeconds(CheckForCacheUpdateCooldownInSeconds) <
                     DateTime.Now))
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        public bool IsReadonly { get { return UseDbConnection; } }
        public ValueListDescription()
        {
        }



        public bool UseDbConnection { get; set; }

        /// <summary>
        /// Ignored by XmlSerializer, so after an XML round trip UseDbConnection can be true with no
        /// connection, which CheckForErrors then reports as an unconfigured connection.
        /// </summary>
        [XmlIgnore]
        public DBConnection DBConnection { get; set; }

        #region Db Props
        public string DbTableName { get; set; }

        #endregion
        public ValueListCompletionBehavior ValueListCompletionBehavior { get; set; }
        public bool UseInternalConnection { get; set; }

 
        /// <summary>
        /// XmlElement writes the items as repeated elements without a wrapper; the setter accepts
        /// null, which WriteDataTo, CompareTo and CheckForErrors test for.
        /// </summary>
        [XmlElement(IsNullable = false)]
        public List<ValueListColumnDescription> ValueListColumnDescriptions
        {
            get { return _valueListColumnDescriptions; }
            set { _valueListColumnDescriptions = value; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public bool? CanFilterByClientId
        {
            get { return _canFilterByClientId; }
            set { _canFilterByClientId = value; }
        }



        /// <summary>
        /// Delegates to the helper extension: the column of that type, or, when the single-match
        /// lookup yields nothing and several columns share the type, the first of them with a
        /// logged warning; null when none matches.
        /// </summary>
        public ValueListColumnDescription GetByColumnType(ValueListColumnType type)
        {
            return ValueListDescriptionHelper.GetByColumnType(this, type);
        }





        /// <summary>
        /// The clone gets a new column list with cloned entries via WriteDataTo; LastCacheCheckRun
        /// is not copied, so with checks enabled the clone's first IsCacheCheckRequired read
        /// returns true.
        /// </summary>
        public object Clone()
        {
            var newValueListDescription = new ValueListDescription();
            WriteDataTo(newValueListDescription);
            return newValueListDescription;
        }

        public void WriteDataTo(ValueListDescription target)
        {
            if (target == null) return;

            // Values are read through the getters, so CacheData is copied as false while
            // DoNotCacheWhileInUpdate is set, and a stored cooldown of 0 arrives as 5. A null
            // target is ignored.
            target.CacheData = CacheData;
            target.UseDbConnection = UseDbConnection;
            target.DbTableName = DbTableName;
            target.UseInternalConnection = UseInternalConnection;

            target.ValueListCompletionBehavior = ValueListCompletionBehavior;
            target.CheckForCacheUpdate = CheckForCacheUpdate;
            target.CheckForCacheUpdateCooldownInSeconds = CheckForCacheUpdateCooldownInSeconds;
            target.CanFilterByClientId = CanFilterByClientId;
            target.DefaultValue = DefaultValue;

            // Without a source connection the target keeps the connection it already had.
            if (DBConnection != null)
            {
                target.DBConnection = (DBConnection) DBConnection.Clone();
            }

            // Edits to either side's columns don't reach the other afterwards; a null source list
            // leaves the target's list as it was.
            if (_valueListColumnDescriptions != null)
            {
                target._valueListColumnDescriptions = new List<ValueListColumnDescription>();
                foreach (var desc in _valueListColumnDescriptions)
                {
                    //Assume ValueListDescription is in an IDesignValueList that will be written to another IDesignValueList.  
                    target.ValueListColumnDescriptions.Add((ValueListColumnDescription)desc.Clone());
                }
            }
        }

        /// <summary>
        /// Checks only the reference's columns against this one's, matching names exactly and
        /// case-sensitively, and returns true on the first missing name or UseForGroup mismatch.
        /// Columns present only here are not considered, so a reference without columns gives
        /// false. A null reference throws NullReferenceException.
        /// </summary>
        public bool HasDifferencesInUseForGroupProperties(ValueListDescription referenceValueListDescription)
        {
            foreach (var columnDescription in referenceValueListDescription.ValueListColumnDescriptions)
            {
                var inDb = ValueListColumnDescriptions.FirstOrDefault(x =>
                        x.ColumnName.Equals(columnDescription.ColumnName));
                if (inDb == null)
                {
                    return true;
                }

                if (!(inDb.UseForGroup == columnDescription.UseForGroup))
                {
                    return true;
                }
            }
            

            return false;
        }

        /// <summary>
        /// Unlike Equals, compares the connection through its own CompareTo and the columns
        /// pairwise by position, so the same columns in another order count as different. Returns
        /// false for null; LastCacheCheckRun is not compared, and CacheData and the cooldown are
        /// read through their getters.
        /// </summary>
        public bool CompareTo(ValueListDescription other)
        {
            if (other == null) return false;
            if (other.CacheData != CacheData) return false;
            if (UseDbConnection != other.UseDbConnection) return false;

            if (other._valueListColumnDescriptions == null && _valueListColumnDescriptions != null) return false;
            if (other._valueListColumnDescriptions != null && _valueListColumnDescriptions == null) return false;
            if (other.DbTableName != DbTableName) return false;
            if (other.ValueListCompletionBehavior != ValueListCompletionBehavior) return false;
            if (other.DBConnection == null && DBConnection != null) return false;
            if (other.DBConnection != null && DBConnection == null) return false;
            if (other.UseInternalConnection != UseInternalConnection) return false;
            if (other.CheckForCacheUpdate != CheckForCacheUpdate) return false;
            if (other.CheckForCacheUpdateCooldownInSeconds != CheckForCacheUpdateCooldownInSeconds) return false;
            if (other.CanFilterByClientId != CanFilterByClientId) return false;
            if (other.DefaultValue != DefaultValue) return false;

            if (other.DBConnection != null)
            {
                if (!other.DBConnection.CompareTo(DBConnection))
                {
                    return false;
                }
            } else if (DBConnection != null && other.DBConnection == null)
            {
                return false;
            }

            if (other._valueListColumnDescriptions != null && _valueListColumnDescriptions != null)
            {
                if (_valueListColumnDescriptions.Count != other._valueListColumnDescriptions.Count) return false;
                for (int i = 0; i < _valueListColumnDescriptions.Count; i++)
                {
                    if (!_valueListColumnDescriptions[i].CompareTo(other._valueListColumnDescriptions[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first problem as a German message, or an empty string when all checks pass.
        /// Order: at least one column; for database-backed lists a connection, a table name and
        /// that table among the connection's table names; then each column against the table and
        /// the other columns. Column validator results are not read here; an exception from them
        /// reaches the caller after the finally block has closed the connection.
        /// </summary>
        public string CheckForErrors()
        {
            try
            {

                if (_valueListColumnDescriptions == null || _valueListColumnDescriptions.Count == 0)
                {
                    return "Es muss mindestens eine Spalte definiert werden.";
                }

                if (UseDbConnection)
                {
                    if (DBConnection == null)
                    {
                        return "Die Datenbankverbindung muss konfiguriert sein.";
                    }

                    if (string.IsNullOrEmpty(DbTableName))
                    {
                        return "Die Datenbanktabelle muss ausgewählt sein.";
                    }

                    // Opened so GetTableNames can query the database; the return for a missing
                    // table leaves closing to the finally block.
                    DBConnection.Open();

                    var tables = DBConnection.GetTableNames();
                    if (!tables.Contains(DbTableName))
                    {
                        return "Die Tabelle \"" + DbTableName + "\" wurde nicht gefunden.";
                    }

                    DBConnection.Close();
                }

                foreach (var valueListColumnDescription in _valueListColumnDescriptions)
                {
                    if (UseDbConnection)
                    {
                        valueListColumnDescription.ValidateDB(DBConnection, DbTableName);
                    }
                    // The filter drops the current column by reference, so each column is
                    // validated against all other entries, including ones that share its name.
                    var valueListColumnDescriptionCopy = valueListColumnDescription;
                    valueListColumnDescription.Validate(
                        _valueListColumnDescriptions.Where(c => c != valueListColumnDescriptionCopy));
                }



                return "";
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, and closes any
                // assigned connection even when UseDbConnection is off.
                if (DBConnection != null)
                    DBConnection.Close();
            }
        }

        /// <summary>
        /// Returns the columns ordered by GridViewColumnOrder
        /// </summary>
        /// <returns></returns>
        public IList<ValueListColumnDescription> GetOrderedColumns()
        {
            // OrderBy is stable, so equal GridViewColumnOrder values keep list order; the returned
            // list is new and independent of ValueListColumnDescriptions.
            return ValueListColumnDescriptions.OrderBy(v => v.GridViewColumnOrder).ToList();
        }

        /// <summary>
        /// Recomputed on each read, ranked by the sort order each column's type reports, ties kept
        /// in list order.
        /// </summary>
        public List<string> DisplayColumns =>
            ValueListColumnDescriptions
                .Where(d => d.ShowValueInText)
                .OrderBy(d => d.ValueListColumnType.GetSortOrder())
                .Select(d =>  d.ColumnName)
                .ToList();

        /// <summary>
        /// Only a Database-type list whose description uses a database or internal connection and
        /// names a table counts as external; every other combination, such as an empty DbTableName,
        /// is internal.
        /// </summary>
        public bool IsInternalValueList(ValueList list)
        {
            if ((UseDbConnection || UseInternalConnection) && !string.IsNullOrEmpty(DbTableName) &&
                list.ListType == ValueListType.Value.Database)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares raw fields, so unlike CompareTo it includes LastCacheCheckRun; the column list
        /// goes through object.Equals, which for List&lt;T&gt; means the same instance, so a clone,
        /// always holding a different list, never Equals its source.
        /// </summary>
        protected bool Equals(ValueListDescription other)
        {
            return _cacheData == other._cacheData 
                   && Equals(_valueListColumnDescriptions, other._valueListColumnDescriptions) 
                   && string.Equals(_defaultValue, other._defaultValue) 
                   && _canFilterByClientId == other._canFilterByClientId
                   && _checkForCacheUpdateCooldownInSeconds == other._checkForCacheUpdateCooldownInSeconds
                   && _lastCacheCheckRun.Equals(other._lastCacheCheckRun)
                   && CheckForCacheUpdate == other.CheckForCacheUpdate
                   && UseDbConnection == other.UseDbConnection && Equals(DBConnection, other.DBConnection)
                   && string.Equals(DbTableName, other.DbTableName)
                   && ValueListCompletionBehavior == other.ValueListCompletionBehavior
                   && UseInternalConnection == other.UseInternalConnection;

        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ValueListDescription) obj);
        }

        /// <summary>
        /// Mixes the same fields as Equals with factor 397; unchecked lets overflow wrap instead of
        /// throwing. All inputs are mutable, so changing a description used as a dictionary key or
        /// set entry changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // ReSharper disable NonReadonlyMemberInGetHashCode
                int hashCode = _cacheData.GetHashCode();
                hashCode = (hashCode * 397) ^ (_valueListColumnDescriptions != null ? _valueListColumnDescriptions.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_defaultValue != null ? _defaultValue.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ _canFilterByClientId.GetHashCode();
                hashCode = (hashCode * 397) ^ _checkForCacheUpdateCooldownInSeconds;
                hashCode = (hashCode * 397) ^ _lastCacheCheckRun.GetHashCode();
                hashCode = (hashCode * 397) ^ CheckForCacheUpdate.GetHashCode();
                hashCode = (hashCode * 397) ^ (UseDbConnection).GetHashCode();
                hashCode = (hashCode * 397) ^ (DBConnection != null ? DBConnection.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (DbTableName != null ? DbTableName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int) ValueListCompletionBehavior;
                hashCode = (hashCode * 397) ^ UseInternalConnection.GetHashCode();
                return hashCode;
                // ReSharper restore NonReadonlyMemberInGetHashCode
            }
        }

       
    }
}
