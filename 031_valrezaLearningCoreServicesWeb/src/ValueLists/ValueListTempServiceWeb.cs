/*
 * Reads and edits value lists in several ways: it formats rows for display, collects key values
 * and synonyms, filters rows by an active flag and appends synonyms to matching keys. It also
 * loads columns and rows, either from an external database connection or from internal tables.
 * Most methods cast the IValueList to the concrete ValueList, so they expect that type. The
 * reading methods only see rows already on the list, which LoadColumnsAndRows fills.
 * AddSynonymToValueList instead fetches and saves its list through IValueListService.
 */
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Ninject;
using Ninject.Parameters;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Data;

namespace valreza.Learning.Core.Services.Web.ValueLists
{
    public class ValueListTempServiceWeb : Core.ServiceBase.ServiceBase, IValueListServiceTemp
    {
        /// <summary>
        /// Used only when loading cached rows from an external database fails, so that error is
        /// logged instead of thrown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListTempServiceWeb));

        /// <summary>
        /// Builds one string per entry in Rows. Each column whose ColumnIndex has a value in the
        /// row is appended, followed by three spaces, and absent columns are skipped. Example:
        /// values "A" and "B" give "A   B   ", with the trailing spaces kept.
        /// </summary>
        public List<string>GetValuesForFormatControl(IValueList valueList)
        {
            var result = new string[(valueList as ValueList).Rows.Count];

            for (int i = 0; i < (valueList as ValueList).Rows.Count; i++)
            {
                var builder = new StringBuilder("");
                foreach (ValueListColumn col in (valueList as ValueList).Columns)
                {
                    if ((valueList as ValueList).Rows[i].Values.ContainsKey(col.ColumnIndex))
                    {
                        builder.Append((valueList as ValueList).Rows[i].Values[col.ColumnIndex]);
                        builder.Append(' ');
                        builder.Append(' ');
                        builder.Append(' ');
                    }
                }

                result[i] = builder.ToString();
            }

            return result.ToList();
        }

        /// <summary>
        /// For each row in order, adds the row value when it is not null, then that row's synonyms.
        /// Keys and synonyms end up mixed, and duplicates are kept. The direct cast throws
        /// InvalidCastException for any other IValueList type.
        /// </summary>
        public List<string> GetAllSynonyms(IValueList valueList)
        {
            var result = new List<string>();
            var cache = (ValueList)valueList;

            foreach (ValueListRow row in cache.Rows)
            {
                var keyValue = cache.GetRowValue(row.Id);
                if (keyValue != null)
                    result.Add(keyValue);

                result.AddRange(cache.GetRowSynonyms(row.Id));
            }

            return result;
        }

        /// <summary>
        /// Lädt Spalten und Zeilen und setzt datum des letzten Zugriffs
        /// </summary>
        /// <param name="valueList">Wertetabelle</param>
        public void LoadRows(IValueList valueList)
        {
            LoadColumnsAndRows(valueList);
        }

        /// <summary>
        /// Concatenates the active values of each entry in field.ValueLists, in list order. A value
        /// found in two lists appears twice.
        /// </summary>
        public List<string> GetAllActiveValuesForValueLists(Domain.Entities.Recognition.Field field)
        {
            var result = new List<string>();
            foreach (var tableId in field.ValueLists)
            {
                var values = GetAllActiveValuesForValueLists(tableId); //Alle aktiven Values
                result.AddRange(values);
            }

            return result;
        }

        public List<string> GetAllActiveValuesForValueLists(IValueList valueList)
        {
            var result = new List<string>();
            var srvVlDb = ServiceFactory.Get<IValueListService>();
            // The return value is discarded and valueList.ValueListDescription is read next, so
            // this call must leave that property set.
            srvVlDb.GetValueListDescription(valueList);
            var valueListDescription = valueList.ValueListDescription;

            // Key Spalte
            var keyColumn = valueListDescription.GetByColumnType(ValueListColumnType.ProfileName);

            var useKey = false;
            if (null != keyColumn)
            {
                var keyColumnIndex = valueList.GetColumnIndex(keyColumn.ColumnName);
                if (keyColumnIndex > -1)
                {
                    useKey = true;
                }
            }

            // The ProfileName column is used only if the list has a column of that name. Otherwise
            // the Key column is used. If neither is described, the result is empty.
            if (keyColumn == null || !useKey)
            {
                keyColumn = valueListDescription.GetByColumnType(ValueListColumnType.Key);
            }

            // WERTESPALTE festllegen
            if (null != keyColumn)
            {
                var keyColumnIndex = valueList.GetColumnIndex(keyColumn.ColumnName);
                var table = (ValueList)(valueList);

                if (null != table.Rows)
                {
                    var valueColDescr = valueListDescription.GetByColumnType(ValueListColumnType.ActiveLine);
                    // With no ActiveLine column the index stays -1, and every row counts as
                    // active.
                    var valueColIdx = (valueColDescr != null) ? valueList.GetColumnIndex(valueColDescr.ColumnName) : -1;

                    foreach (ValueListRow listItem in table.Rows)
                    {
                        // The comparison is exact, so only the string "True" passes. A row holding
                        // "true" or "1" is left out.
                        if (valueColIdx == -1 || listItem.Values[valueColIdx] == "True")
                        {
                            var keyValue = listItem.Values[keyColumnIndex];
                            result.Add(keyValue);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// fügt einen Schlüssel + ein Synonym 
        /// zu einer Wertetabelle zu
        /// </summary>
        /// <param name="keyToAddTo">Schlüssel</param>
        /// <param name="word">Synonym</param>
        /// <param name="valueListId">Wertetabelle</param>
        /// <param name="clientId">Mandant</param>
        public void AddSynonymToValueList(string keyToAddTo, string word, int valueListId, int clientId)
        {
            var srvVl = Kernel.Instance.Get<IValueListService>();
            var table = srvVl.GetValueList(valueListId, clientId);
            var valueListDescription = srvVl.GetValueListDescription(table);

            //  WORTE               
            var vcdState = valueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.ProfileName) ??
                           valueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Key);

            Debug.Assert(vcdState != null, "Es wurde keine Key Spalte gefunden!");

            var vcdSynonym = valueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Synonyms);
            // Without a Synonyms column the method returns before anything is changed or saved.
            if (vcdSynonym == null) return;

            // Index der Spalte vor allen Zeilen holen aus den Spaltenbeschreibungen..
            var synIdx = table.GetColumnIndex(vcdSynonym.ColumnName);
            var stateIdx = table.GetColumnIndex(vcdState.ColumnName);

            // Every cached row whose key equals keyToAddTo is changed, not just the first one.
            foreach (var row in table.CachedRows)
            {
                if (row.Values[stateIdx] == keyToAddTo)
                {
                    var newValue = row.Values[synIdx];
                    // Example: an empty cell with word "car" becomes "car", and "auto" becomes
                    // "auto;car". The word is appended even if it is already present.
                    if (string.IsNullOrEmpty(newValue))
                    {
                        newValue = word;
                    }
                    else
                    {
                        newValue = newValue + ";" + word;
                    }

                    row.Values[synIdx] = newValue;
                }
            }

            // The change time is set and Update is called even when no row matched.
            table.LastChangeOn = System.DateTime.Now;
            srvVl.Update(table);
        }


        /// <summary>
        /// Wird hinzugefügt aus der DatenEingabe wenn neuer Eintrag getätigt wird
        /// </summary>
        /// <param name="valueListRow"></param>
        /// <param name="valueList"></param>
        public void AddValue(ValueListRow valueListRow, IValueList valueList)
        {
            // The row is marked Added and appended to CachedRows, which is created if it is still
            // null. This method writes nothing to storage.
            valueListRow.State = ValueListElementDataState.Added;

            if (null == valueList.CachedRows)
                valueList.CachedRows = new List<ValueListRow>();

            valueList.CachedRows.Add(valueListRow);
        }

        /// <summary>
        /// Fills Columns and rows inside one unit of work, which is committed at the end. External
        /// lists get columns built from the description, with indices 0, 1, 2 and so on in
        /// description order, and rows only when CacheData is set. Internal lists get both columns
        /// and rows from repository tables.
        /// </summary>
        public void LoadColumnsAndRows(IValueList valueList)
        {
            var vlId = valueList.Id;

            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IValueListRepository srv = RepositoryFactory.Get<IValueListRepository>(uow);

                if (valueList.ListType == ValueListType.Value.External)
                {
                    //extern
                    if (valueList.ValueListDescription.UseInternalConnection)
                    {
                        IDBConnectionFactory conFac = Kernel.Instance.Get<IDBConnectionFactory>();
                        IDBConnection con = conFac.Create();
                        // The as cast gives null if the created connection is not a DBConnection,
                        // and the check below then skips loading.
                        valueList.ValueListDescription.DBConnection = con as DBConnection;
                    }

                    if (null != valueList.ValueListDescription.DBConnection)
                    {
                        var valueListDescription = valueList.ValueListDescription;
                        valueList.Columns = new List<ValueListColumn>();
                        // Rows are reset before loading, so a failed or skipped load leaves an
                        // empty list rather than old data.
                        valueList.CachedRows = new List<ValueListRow>();

                        int idx = 0;
                        foreach (var col in valueListDescription.ValueListColumnDescriptions)
                        {
                            var columns = new ValueListColumn();

                            columns.ColIndex = idx;
                            columns.ColumnName = col.ColumnName;
                            columns.Id = idx;
                            valueList.Columns.Add(columns);

                            idx++;
                        }

                        if (valueListDescription.CacheData)
                        {
                            try
                            {
                                valueList.CachedRows = srv.GetListValuesFromDatabase((ValueList)(valueList), valueListDescription);
                                ((ValueList)(valueList)).DateOfLocalCache = System.DateTime.Now;
                            }
                            catch (System.Exception ex)
                            {
                                // The error is not rethrown. CachedRows stays empty and
                                // DateOfLocalCache keeps its old value.
                                _log.Error(ex);
                            }
                        }
                    }
                }
                else
                {
                    //intern
                    valueList.Columns = srv.GetListColumns(vlId);

                    if (!srv.ValueTableExists((ValueList)(valueList)))
                    {
                        // A missing value table is created first, so GetListValues below has a
                        // table to read.
                        srv.CreateValueTable((ValueList)(valueList));
                    }

                    ((ValueList)(valueList)).Rows = srv.GetListValues((ValueList)(valueList));
                    ((ValueList)(valueList)).DateOfLocalCache = System.DateTime.Now;
                }

                // This is reached only if nothing above threw. An exception in the internal branch
                // disposes the unit of work without Commit.
                uow.Commit();
            }
        }
    }
}
