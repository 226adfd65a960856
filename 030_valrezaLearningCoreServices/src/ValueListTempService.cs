/*
 * Reads and edits value lists, either from an external database (lists of database type) or from a
 * local value table that is created on demand. Display strings, key values and synonym lists come
 * from a database search cache built by IValueListService. Most methods share state through the
 * IValueList passed in: LoadColumns fills its Columns, internal connections are stored on its
 * ValueListDescription, and AddValue and AddSynonymToValueList append rows to its RowsForDb for a
 * later write. LoadRows calls LoadColumns before reading rows. GetValueListRowById and
 * LoadRowsForClient use valueList.Columns as they stand and do not call LoadColumns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.AF.Common;
using valreza.Data;
using Ninject;

namespace valreza.Learning.Core.Services
{
    public class ValueListTempService : valreza.Learning.Core.ServiceBase.ServiceBase, IValueListServiceTemp
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListTempService));

        /// <summary>
        /// Builds one string per cached row. For row index i it appends that row's value from each
        /// of the list's Columns that the cache returned, in Columns order, each followed by three
        /// spaces. For example, columns Name and City holding "A" and "B" give "A   B   ". The row
        /// count comes from the first column in the cache, so at least one column must be present;
        /// with none, First() throws.
        /// </summary>
        public List<string> GetValuesForFormatControl(IValueList valueList)
        {
            IDatabaseSearchCache dscache = Kernel.Instance.Get<IValueListService>()
                .CreateDatabaseSearchCache(valueList, false);
            ValuesPerColumnList valuesPerColumn = dscache.GetAllEntries(new List<int>());
            string[] formattedValues = new string[valuesPerColumn.Values.First().Count];
            for (int i = 0; i < valuesPerColumn.Values.First().Count; i++)
            {
                StringBuilder sb = new StringBuilder("");
                // Columns whose name is not a key in the cache are skipped, so a mismatch between
                // column names and cache names silently drops that column from the output.
                foreach (ValueListColumn valueListColumn in ((ValueList)valueList).Columns)
                {
                    if (valuesPerColumn.ContainsKey(valueListColumn.ColumnName))
                    {
                        // Hier bei dem System Namen und den Datenbank Spalten namen das ist entscheidend !!!
                        // Liste.columns muss stimmen..sonst wirds nix
                        sb.Append(valuesPerColumn[valueListColumn.ColumnName][i]);
                        sb.Append(' ');
                        sb.Append(' ');
                        sb.Append(' ');
                    }
                }
                formattedValues[i] = sb.ToString();
            }
            return formattedValues.ToList();
        }

        /// <summary>
        /// Liste aller Synonyme von Werten in einer ValueList
        /// </summary>
        public List<string> GetAllSynonyms(IValueList valueList)
        {
            #region rework
                        // Returns an empty list when the description has no Synonyms column.
                        List<string> formattedValues = new List<string>();
                        IDatabaseSearchCache dscache = Kernel.Instance.Get<IValueListService>()
                            .CreateDatabaseSearchCache(valueList, false);
                        ValueListColumnDescription valueListColumnDescriptionKey = valueList.ValueListDescription
                            .GetByColumnType(ValueListColumnType.Synonyms);
                        if (valueListColumnDescriptionKey != null)
                        {
                            // Distinct works on whole cell values before they are split, so the
                            // same synonym found in two different cells is added twice. Null cells
                            // become empty strings, which the loop below skips.
                            var synonymValues = ((List<object>)dscache.
                                GetColumnValues(valueListColumnDescriptionKey.ColumnName, new List<int> { })).Distinct().Select(x => x?.ToString() ?? "");
            
                            foreach (string s in synonymValues)
                            {
                                if (!string.IsNullOrEmpty(s))
                                { 
                                    formattedValues.AddRange(s.GetSynonyms());
                                }
                            }
                        }
                        return formattedValues;
            #endregion
        }

        public List<ValueListRow> LoadRows(
            IValueList valueList,
            ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroupLoad)
        {
            // Passes -1 as maxRowCount.
            return LoadRows(valueList, groupLoadType, -1);
        }

        /// <summary>
        /// Lädt alle Reihen aus der Datenbank
        /// </summary>
        public List<ValueListRow> LoadRows(
            IValueList valueList,
            ValueListRow.ValueListRowGroupLoadType groupLoadType,
            int maxRowCount)
        {
            // A null list is logged at debug level and yields an empty list rather than an
            // exception.
            if (valueList == null)
            {
                _log.Debug("ValueListTempService.LoadRows parameter 'valueList' is null.");
                return new List<ValueListRow>();
            }
            // Column metadata is loaded first. For database lists this also assigns a connection
            // when UseInternalConnection is set, and the block below assigns a fresh one again.
            LoadColumns(valueList);
            using (var uow = CreateUnitOfWork())
            {
            	var repo = RepositoryFactory.Get<IValueListRepository>(uow);
                // maxRowCount is used only in the local-table branch at the end; the database call
                // always receives "" and -1.
                if (valueList.ListType == ValueListType.Value.Database)
                {
                    if (valueList.ValueListDescription.UseInternalConnection)
                    {
                        IDBConnectionFactory oConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        IDBConnection oConnection = oConnectionFactory.Create();
                        // The `as` cast leaves DBConnection null if the factory returns another
                        // IDBConnection type, which leads to the empty result below.
                        valueList.ValueListDescription.DBConnection = oConnection as DBConnection;
                    }
                    if (valueList.ValueListDescription.DBConnection != null)
                    {
                        ValueListDescription valueListDesc = valueList.ValueListDescription;
                        // Hier bei dem System Namen und den Datenbank Spalten namen das ist entscheidend !!!
                        try {
                            return repo.GetListValuesFromDatabase((ValueList)(object)valueList, valueListDesc, groupLoadType, "", -1);
                        }
                        catch(System.Exception e)
                        {
                            // Query failures are logged and swallowed, so the caller gets the same
                            // empty list as when no connection is set.
                            _log.Error(e);
                        }
                    }
                    return new List<ValueListRow>();
                }
                // The local value table is created on demand so that the read below has a table to
                // query.
                if (!repo.ValueTableExists((ValueList)valueList))
                {
                    repo.CreateValueTable((ValueList)valueList);
                }
                return repo.GetListValues((ValueList)valueList, groupLoadType, maxRowCount);
            }
        }

        /// <summary>
        /// Alle gültigen Vallues für das angegebene ValueList Objekt abrufen
        /// </summary>
        public List<object> GetAllActiveValuesForValueLists(Field field)
        {
            List<object> values = new List<object>();
            foreach (IValueList v in field.ValueLists)
            {
                List<object> vls = GetAllActiveValuesForValueLists(v);
                values.AddRange(vls);
            }

            return values;
        }

        /// <summary>
        /// Alle gültigen Vallues für das angegebene ValueList Objekt abrufen
        /// </summary>
        public List<object> GetAllActiveValuesForValueLists(IValueList valueList)
        {
            List<object> result = new List<object>();
            var valueListService = ServiceFactory.Get<IValueListService>();
            // Called only for its side effect of loading the description onto valueList; the
            // return value is discarded and the next line reads the property instead.
            valueListService.GetValueListDescription(valueList); // Beschreibung laden falls noch nicht vorhanden

            var desc = valueList.ValueListDescription;

            var columnDescription = desc.GetByColumnType(ValueListColumnType.IdColumn);

            // The IdColumn counts as valid only if the list's Columns can resolve its name. For
            // example, if an IdColumn is described but absent from Columns, index is -1 and the
            // Key column is used instead.
            bool isIDColumnVailid = false;
            if (columnDescription != null)
            {
                int index = valueList.GetColumnIndex(columnDescription.ColumnName, true);
                if (index > -1)
                {
                    isIDColumnVailid = true;
                }
            }

            // Wenn keine Spalte vom Typ "IdColumn" existiert oder diese nicht valide ist wird die als "Key" markierte verwendet, soweit vorhanden
            if (columnDescription == null || !isIDColumnVailid)
            {
                columnDescription = desc.GetByColumnType(ValueListColumnType.Key);
            }
            // When neither an IdColumn nor a Key column exists, the method returns the empty
            // result list.
            if (columnDescription != null)
            {
                IDatabaseSearchCache dsc = valueListService.CreateDatabaseSearchCache(valueList, false);

                IList<int> ActivePersons = new List<int>();
                // Returns the distinct values of the chosen column. The empty integer list and the
                // false flag are passed through to the cache unchanged.
                return ((List<object>)
                    dsc.GetColumnValues(columnDescription.ColumnName, ActivePersons, false)).Distinct().ToList();
            }
            return result;
        }

        /// <summary>
        /// Appends a synonym to the Synonyms cell of every row whose key matches keyToAddTo for the
        /// given client, queues those rows as modified, then updates the list.
        /// </summary>
        public void AddSynonymToValueList(string keyToAddTo, string word, int valueListId, int clientId)
        {
            IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
			IValueList valueList = valueListService.GetValueList(valueListId);
			ValueListDescription desc = valueListService.GetValueListDescription(valueList);

            ValueListColumnDescription valueListColumnDescriptionLRK = desc.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.IdColumn);

            if (valueListColumnDescriptionLRK == null)
            {
                valueListColumnDescriptionLRK = desc.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Key);
            }

            // Debug.Assert checks only in debug builds; in a release build a missing key column is
            // not stopped here.
            Debug.Assert(valueListColumnDescriptionLRK != null, "Es wurde keine Key Spalte gefunden!");
            ValueListColumnDescription valueListColumnDescriptionLRKDAT = desc.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Synonyms);

            // Without a Synonyms column the method returns before LastChangeOn is set and before
            // Update is called.
            if (valueListColumnDescriptionLRKDAT == null)
                return; // Gar kein Synonym!?.. dann gehts nicht weiter
            // Position of the Synonyms column within Columns, used to index each reloaded row's
            // Values.
            int newLrkIndex = valueList.GetColumnIndex(valueListColumnDescriptionLRKDAT.ColumnName, true);
            IDatabaseSearchCache dscache = valueListService.CreateDatabaseSearchCache(valueList, false);

            ValuesPerColumnList valuesPerColumnLRK = dscache.GetEntriesByKeys(new List<string>() { keyToAddTo }, new List<int>() { clientId });

            // If no row matches, execution still falls through to set LastChangeOn and call
            // Update.
            if ((valuesPerColumnLRK != null) && (valuesPerColumnLRK[dscache.IdColumnName].Count > 0))
            {
                //mehrere Treffer oder einen Desselben
                int counter = 0;
                foreach (var o in valuesPerColumnLRK[dscache.IdColumnName])
                {
                    // Ids are read from the cache's id column as text and parsed; non-numeric ids
                    // are skipped.
                    if (int.TryParse(o?.ToString() ?? "", out int id))
                    {
                        // Each match is reloaded from the store by id so the change is made on a
                        // full row; ids with no row are skipped.
                        var row = GetValueListRowById(id, valueList);
                        if (row == null)
                        {
                            counter++;
                            continue;
                        }
                        // The word is joined with ';'. For example, an existing "Mr" plus "Mister"
                        // gives "Mr;Mister", and an empty cell gives "Mister". There is no
                        // duplicate check, so adding "Mister" again yields "Mr;Mister;Mister".
                        string dat = row.Values[newLrkIndex]?.ToString() ?? "";
                        if (string.IsNullOrEmpty(dat))
                        {
                            dat = word;
                        }
                        else
                        {
                            dat = $"{dat};{word}";
                        }
                        row.Values[newLrkIndex] = dat;
                        // The loaded row is queued as changed, so Update writes the synonym.
                        row.State = ValueListElementDataState.Modified;
                        valueList.RowsForDb.Add(row);
                    }
                    counter++;
                }
            }

            // The timestamp is set before Update whether or not any row was queued.
            valueList.LastChangeOn = DateTime.Now;
            valueListService.Update(valueList);
        }

        /// <summary>
        /// Uses the same branching as LoadRows. A database list with no connection, or whose query
        /// throws, yields null. A local list gets its table created if needed and is read by list
        /// id, row id and the current Columns.
        /// </summary>
        public ValueListRow GetValueListRowById(int id, IValueList valueList)
        {
            using (var uow = CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IValueListRepository>(uow);
                if (valueList.ListType == ValueListType.Value.Database)
                {
                    if (valueList.ValueListDescription.UseInternalConnection)
                    {
                        IDBConnectionFactory oConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        IDBConnection oConnection = oConnectionFactory.Create();
                        valueList.ValueListDescription.DBConnection = oConnection as DBConnection;
                    }

                    if (valueList.ValueListDescription.DBConnection != null)
                    {
                        ValueListDescription valueListDesc = valueList.ValueListDescription;
                        // Hier bei dem System Namen und den Datenbank Spalten namen das ist entscheidend !!!
                        try {
                            return repo.GetListValue(valueList.Id, id, valueList.Columns);
                        }
                        catch(System.Exception e)
                        {
                            _log.Error(e);
                        }
                    }
                    return null;
                }
                if (!repo.ValueTableExists((ValueList)valueList))
                {
                    repo.CreateValueTable((ValueList)valueList);
                }
                return repo.GetListValue(valueList.Id, id, valueList.Columns);
            }
        }

        /// <summary>
        /// Fügt der ValueList eine neue Zeile hinzu
        /// </summary>
        public void AddValue(ValueListRow valueListRow, IValueList valueList)
        {
            // Only marks the row as to be added and queues it; nothing is written to storage here.
            // RowsForDb is created on first use.
            valueListRow.State = ValueListElementDataState.ToBeAdded;
            if (valueList.RowsForDb == null)
                valueList.RowsForDb = new List<ValueListRow>();
            valueList.RowsForDb.Add(valueListRow);
        }

        public void LoadColumns(IValueList valueList)
        {
            // A null list or an id of zero or less returns without touching Columns.
            int valueListId = valueList?.Id ?? -1;
            if (valueListId <= 0) return;

            using (var uow = CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IValueListRepository>(uow);
                    
                if (valueList.ListType == ValueListType.Value.Database)
                {
                    if (valueList.ValueListDescription.UseInternalConnection)
                    {
                        IDBConnectionFactory oConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        IDBConnection oConnection = oConnectionFactory.Create();
                        valueList.ValueListDescription.DBConnection = oConnection as DBConnection;
                    }
                        
                    // Without a connection, Columns are left as they were.
                    if (valueList.ValueListDescription.DBConnection != null)
                    {
                        ValueListDescription valueListDesc = valueList.ValueListDescription;
                        // For database lists, columns are built from the description in its order,
                        // with ColIndex and Id both set to the position. For example, descriptions
                        // Key, Name, Synonyms become columns 0, 1 and 2.
                        valueList.Columns = new List<ValueListColumn>();
                        int index = 0;
                        foreach (var col in valueListDesc.ValueListColumnDescriptions)
                        {
                            ValueListColumn vlc = new ValueListColumn();
                            vlc.ColIndex = index;
                            vlc.ColumnName = col.ColumnName;
                            vlc.Id = index;
                            valueList.Columns.Add(vlc);
                            index++;
                        }
                    }
                    
                }
                else
                {
                    // Local lists read their columns from the repository, get their value table
                    // created if missing, and record when the local cache was loaded.
                    valueList.Columns = repo.GetListColumns(valueListId);
                    if (!repo.ValueTableExists((ValueList)valueList))
                    { 
                        repo.CreateValueTable((ValueList)valueList);
                    }
                    ((ValueList)valueList).DateOfLocalCache = DateTime.Now;
                }
                

                            
	            uow.Commit();
            }
        }
        
        /// <summary>
        /// Returns the distinct Key column values first, followed by the expanded synonyms. Key
        /// values keep their original object type, while synonyms are strings. Either part is
        /// omitted when its column type is not described.
        /// </summary>
        public IEnumerable<object> GetAllSynonymsAndValues(IValueList list)
        {
            List<object> formattedValues = new List<object>();
            IDatabaseSearchCache dscache = Kernel.Instance.Get<IValueListService>()
                .CreateDatabaseSearchCache(list, false);
            ValueListColumnDescription valueListColumnDescriptionKey = list.ValueListDescription
                .GetByColumnType(ValueListColumnType.Key);
            IList<int> ActivePersons = new List<int>();
            if (valueListColumnDescriptionKey != null)
            {
                var values = ((List<object>)dscache.
                    GetColumnValues(valueListColumnDescriptionKey.ColumnName, ActivePersons)).Distinct();
                formattedValues.AddRange(
                    values.Distinct().ToList());
            }

            ValueListColumnDescription valueListColumnDescriptionSynonym = list.ValueListDescription
                .GetByColumnType(ValueListColumnType.Synonyms);
            if (valueListColumnDescriptionSynonym != null)
            {
                var synonymValues = ((List<object>)dscache.
                    GetColumnValues(valueListColumnDescriptionSynonym.ColumnName, ActivePersons)).Distinct().Select(x => x?.ToString() ?? "");

                foreach (string s in synonymValues)
                {
                    if (!string.IsNullOrEmpty(s))
                    { 
                        formattedValues.AddRange(s.GetSynonyms());
                    }
                }
            }
            return formattedValues;
        }

        public List<ValueListRow> LoadRowsForClient(
            IValueList valueList,
            int clientId,
            ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroupLoad)
        {
            // Passes -1 as maxRowCount.
            return LoadRowsForClient(valueList, clientId, groupLoadType, -1);
        }

        /// <summary>
        /// Unlike LoadRows, this overload dereferences valueList without a null check and does not
        /// call LoadColumns. maxRowCount is passed to neither repository call.
        /// </summary>
        public List<ValueListRow> LoadRowsForClient(
            IValueList valueList,
            int clientId,
            ValueListRow.ValueListRowGroupLoadType groupLoadType, int maxRowCount)
        {
            using (var uow = CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IValueListRepository>(uow);
                if (valueList.ListType == ValueListType.Value.Database)
                {
                    string liferantenNr = "";
                    if (valueList.ValueListDescription.UseInternalConnection)
                    {
                        IDBConnectionFactory oConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        IDBConnection oConnection = oConnectionFactory.Create();
                        valueList.ValueListDescription.DBConnection = oConnection as DBConnection;
                    }

                    // Only when CanFilterByClientId is explicitly false is the client's
                    // ExternalNumber looked up and passed along. When the flag is null or true,
                    // liferantenNr stays "" and only clientId filters the query. An unknown client
                    // also leaves it "".
                    if (valueList.ValueListDescription.CanFilterByClientId.HasValue && !valueList.ValueListDescription.CanFilterByClientId.Value)
                    {
                        var clientService = Kernel.Instance.Get<IClientService>();
                        Client client = clientService.Get(clientId);
                        if(client != null)
                            liferantenNr = client.ExternalNumber;
                    }
                    if (valueList.ValueListDescription.DBConnection != null)
                    {
                        ValueListDescription valueListDesc = valueList.ValueListDescription;
                        // Hier bei dem System Namen und den Datenbank Spalten namen das ist entscheidend !!!
                        try {
                            return repo.GetListValuesFromDatabase((ValueList)(object)valueList, valueListDesc, groupLoadType, liferantenNr, clientId);
                        }
                        catch(System.Exception e)
                        {
                            // As in LoadRows, failures are logged and an empty list is returned
                            // instead.
                            _log.Error(e);
                        }
                    }
                    uow.Commit();
                    return new List<ValueListRow>();
                }
                if (!repo.ValueTableExists((ValueList)valueList))
                {
                    repo.CreateValueTable((ValueList)valueList);
                }
                // The unit of work is committed before the local rows are read, including any
                // table creation above.
                uow.Commit();
                return repo.GetListValues((ValueList)valueList, clientId, groupLoadType);
            }
        }
    }
}
