/*
 * Repairs value-list configuration and database schema during a version update, resolving services
 * and the database connection from the Ninject kernel singleton. Value-list fixes first add a
 * "Key" text key column to specifically named lists that lack one, copying data from a source
 * column. They then walk the lists and adjust which column is typed as the key column, saving
 * lists that changed. Group-column checks read INFORMATION_SCHEMA for each list's Value_{Id}
 * table, add missing IsGroup and GroupId columns, then create a unique index and a
 * self-referencing foreign key. Several database helpers open the shared LastSetupDbConnection
 * when it is closed and close it again in a finally block.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation.Service;
using valreza.VersionUpdater.Properties;
using valreza.VersionUpdater.VersionUpdates;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.Standard
{
    /// <summary>
    /// Holds static value-list repairs and instance database checks; the protected members are
    /// reachable only from derived classes, and the private protected ones only from derived
    /// classes in this assembly.
    /// </summary>
    public class StandardSettingsBase
    {
        /// <summary>
        /// Appends the lookup output field whose internal name equals field.InternalName to each
        /// lookup table whose VirtualFields already contain nameOfOtherField, saving each changed
        /// table at once. Example: with nameOfOtherField "A" and field "B", a table holding [A]
        /// gets B appended and is saved, a table holding [A, B] is only logged at Info, and a table
        /// holding [C] is left untouched. Name matching uses string.Equals, so it is
        /// case-sensitive.
        /// </summary>
        protected static void AddToLookupTableVirtualFieldsIfOtherIsConfigured(Field field,
            string nameOfOtherField, ILog logger)
        {
            var lookupService = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
            var allLookupTables = lookupService.GetLookupTables();
            foreach (var lookupTable in allLookupTables)
            {
                var otherFieldIsDefined = lookupTable.VirtualFields.Any(x =>
                    x.InternalNameOfField.Equals(
                        nameOfOtherField));
                if (!otherFieldIsDefined)
                {
                    continue; //dieser Bereich kann ignoriert werden
                }
                bool fieldAlreadyInVirtualFields = lookupTable.VirtualFields.Any(x => x.InternalNameOfField.Equals(field.InternalName));
                if (fieldAlreadyInVirtualFields)
                {
                    logger.Info("Feld '" + field.InternalName + "' ist bereits als Ausgabefeld im Bereich '" +
                                lookupTable.InternalName + "' konfigureiert");
                    continue;
                }
                //Feld anhängen

                var virtualFieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // The field service is resolved and queried for each matching table, so a field it
                // does not offer produces one warning per such table, and those tables stay
                // unchanged.
                var ausgabeFeld = virtualFieldService.GetFieldsForLookup().FirstOrDefault(x => x.InternalNameOfField.Equals(field.InternalName));
                if (ausgabeFeld == null)
                {
                    logger.Warn("Feld '" + field.InternalName +
                                "' steht als Ausgabefeld in den Wenn-Dann-Regeln nicht zur verfügung");
                    continue;
                }

                // The in-memory list is changed and persisted before the next table is examined,
                // so a failure later in the loop does not undo tables already updated.
                lookupTable.VirtualFields.Add(ausgabeFeld);
                lookupService.UpdateLookupTable(lookupTable);
            }
        }


        /// <summary>Überprüft alle Wertelisten, ob eine Key Column vorhananden ist und ob diese konfiguriert oder vorhanden ist.
        /// Falls diese nicht konfiguriert oder vorhanden ist, dann wird ggf. der Typ der Schlüsselspalte korrigiert
        /// oder die Schlüsselspalten korrigiert</summary>
        public static void FixKeyColumnsOnValueLists(WriteLog writeInfoToUi, ILog log)
        {
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            var valueLists = valueListService.GetValueLists();
            // Only the list whose internal name is "Brutto=Netto_ValueList" is targeted here, with
            // "Value" as the source column; the general pass below then runs over the lists
            // fetched before this step.
            FixKeyColumnsAddKeyColumnIfNecessaryAndCopyDataFromSourceColumn(valueLists,
                valueListService,"Value",  "Brutto=Netto_ValueList");
            FixKeyColumnsOnValueLists( valueLists, valueListService, writeInfoToUi, log);
        }

        /// <summary>
        /// For each named list that exists, has no column named "Key" and does have the source
        /// column, adds a "Key" column of type TextKeyColumn, saves, reloads the cache, refetches
        /// the list and copies the source column's values into the new column. Lists that are
        /// missing, already have "Key", or lack the source column are skipped without a message.
        /// Example: a list with columns Value and Text ends up with a Key column holding the same
        /// values as Value.
        /// </summary>
        private static void FixKeyColumnsAddKeyColumnIfNecessaryAndCopyDataFromSourceColumn(List<IValueList> valueLists,
            IValueListService valueListService,string sourceColumnName, params string[] valueListInternalNames)
        {
            
            // The guards throw before any list is touched; an empty params array counts as invalid
            // input.
            if (valueLists == null) throw new ArgumentNullException(nameof(valueLists));
            if (valueListService == null) throw new ArgumentNullException(nameof(valueListService));
            if (string.IsNullOrWhiteSpace(sourceColumnName)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(sourceColumnName));
            if (valueListInternalNames.Length == 0) throw new ArgumentException("Value cannot be an empty collection.", nameof(valueListInternalNames));
            foreach (string valueListInternalName in valueListInternalNames)
            {
                IValueList valueList =
                    
                    valueLists.Find((IValueList list) => list.InternalName == valueListInternalName);
                if(valueList == null) continue;
                
                ValueListColumnDescription keyColumn = valueList.ValueListDescription.ValueListColumnDescriptions.Find((ValueListColumnDescription colDesc) => colDesc.ColumnName =="Key");
                if (keyColumn != null) continue;
                ValueListColumnDescription sourceColumn = valueList.ValueListDescription.ValueListColumnDescriptions.Find((ValueListColumnDescription colDesc) => colDesc.ColumnName == sourceColumnName);
                if(sourceColumn == null)continue;
                // The returned description is used as the copy target, so its ColumnName decides
                // where the values land.
                keyColumn = ValueListHelper.AddOrUpdateValueListColumn(valueList,"Key","Key",false,true,false,ValueListColumnType.TextKeyColumn);
                valueListService.Update(valueList);
                // Saving and reloading the cache before refetching means the list handed to
                // CopyColumnValues comes from the service rather than being the instance edited
                // above.
                valueListService.InitCache(true);
                valueList = valueListService.GetValueList(valueList.Id);
                ValueListHelper.CopyColumnValues(valueList,sourceColumn.ColumnName,keyColumn.ColumnName, valueListService);
                valueList = valueListService.GetValueList(valueList.Id);
            }
        }

        /// <summary>
        /// Chooses the expected key-column name by list type and repairs key typing: six types use
        /// "Key", Material asks ValueListDefaultKeyColumnMapper by internal name, Schluesseldatei
        /// lists are skipped, and any other type only produces a UI message. An exception for one
        /// list is logged as a warning and shown in the UI, and the loop continues with the next
        /// list.
        /// </summary>
        private static void FixKeyColumnsOnValueLists(List<IValueList> valueLists, IValueListService valueListService, WriteLog writeInfoToUi, ILog log)
        {
            foreach (IValueList valueList in valueLists)
            {
                try
                {
                    var valueListChanged = false;
                    switch (valueList.ListType)
                    {
                        case ValueListType.Value.ValueZuordnung:
                        case ValueListType.Value.ReferenceText:
                        case ValueListType.Value.ReferenceValue:
                        case ValueListType.Value.Domain:
                        case ValueListType.Value.Datum:
                        case ValueListType.Value.Vendor:
                            FixKeyColumnOnValuelist(valueList, ref valueListChanged, valueListService, "Key");
                            break;
                        case ValueListType.Value.Schluesseldatei:
                            break;
                        case ValueListType.Value.Material:
                            // If the mapper returns null or whitespace, FixKeyColumnOnValuelist
                            // returns at once and the list stays unchanged.
                            var keyColumnForValuelist =
                                ValueListDefaultKeyColumnMapper.GetKeyColum(valueList.InternalName);
                            FixKeyColumnOnValuelist(valueList, ref valueListChanged, valueListService, keyColumnForValuelist);
                            break;
                        default:
                            writeInfoToUi.Invoke(string.Format("Werteliste: {0}(Id:{1}) Typ unbekannt: {2})",
                                valueList.Name, valueList.Id, valueList.ListType));
                            break;
                    }
                    // The list is saved only when a key type was changed; the UI message tells the
                    // user that imports may need to be run again.
                    if (valueListChanged)
                    {
                        writeInfoToUi.Invoke("Werteliste: " + valueList.Name + " wurde aktualisiert. Achtung ggf. muss der Stammdaten/Bewegungsdatenimport neu ausgeführt werden.");
                        valueListService.Update(valueList);
                    }
                }
                catch (Exception e)
                {
                    log.Warn(e.Message);
                    writeInfoToUi.Invoke(string.Format("Werteliste: {0}(Id:{1}): {2})",
                        valueList.Name, valueList.Id, e.Message));
                }
            }
        }

        /// <summary>
        /// Compares the service's key-column check result: 0 makes the column named keyColumnName
        /// the key column, which throws ArgumentException if no such column exists (caught by the
        /// caller); greater than 1 retypes the other key columns to Text; any other result changes
        /// nothing. In the second branch valueListChanged takes the helper's result, which is false
        /// when keyColumnName is not itself a key column.
        /// </summary>
        private static void FixKeyColumnOnValuelist(IValueList valueList, ref bool valueListChanged, IValueListService valueListService, string keyColumnName)
        {
            if (string.IsNullOrWhiteSpace(keyColumnName)) return;
            //Überprüfe ob die Wertelisten immer die Spalte "Key" hat und ob sie als KeyColumn konfiguriert ist
            if (valueListService.CheckValueListColumnDescriptionForKeyColumns(valueList.ValueListDescription.ValueListColumnDescriptions, false) == 0)
            {
                 SetColumnAsKeyColumn(keyColumnName, 
                    valueList.ValueListDescription.ValueListColumnDescriptions);
                 valueListChanged = true;
            }
            else if (valueListService.CheckValueListColumnDescriptionForKeyColumns(valueList.ValueListDescription.ValueListColumnDescriptions, false) > 1)
            {
                //Key-Spalte nicht verändern wenn falsch konfiguriert bzw. muss angepasst werden in der Werteliste
                //falsch ist zb wenn Key-Spalte = "Schlüssel2" statt einfach "Schlüssel"
                valueListChanged = RemoveKeyColumnsExceptColumnName(keyColumnName, valueList.ValueListDescription.ValueListColumnDescriptions);
            }
        }
        /// <summary>
        /// Shared by the static key-column helpers and the instance methods, which is why it is
        /// static.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardSettingsBase));

        /// <summary>
        /// Retypes each TextKeyColumn other than the one named key to Text and reports whether
        /// anything changed. If no column named key is itself a TextKeyColumn, nothing changes and
        /// false is returned, so this method cannot leave a list without a key column. Example:
        /// with key "Key" and columns Key(TextKey), Schlüssel2(TextKey), Name(Text), Schlüssel2
        /// becomes Text and true is returned; with Key typed as Text instead, false is returned
        /// with no change.
        /// </summary>
        private static bool RemoveKeyColumnsExceptColumnName(string key, List<ValueListColumnDescription> valueListColumnDescriptions)
        {
            bool modified = false;
            bool throwException = true;
            foreach (var colDesc in valueListColumnDescriptions)
            {
                if (colDesc.ColumnName == key && colDesc.ValueListColumnType ==ValueListColumnType.TextKeyColumn)
                {
                    throwException = false;
                }
            }

            if (throwException)
            {
                return false;
            }
            foreach (var colDesc in valueListColumnDescriptions)
            {
                if (colDesc.ColumnName == key && colDesc.ValueListColumnType == ValueListColumnType.TextKeyColumn) continue;
                if (colDesc.ValueListColumnType != ValueListColumnType.TextKeyColumn) continue;
                if (colDesc.ColumnName != key) //Standard-Schlüssel-Spalte hat andere Bezeichnung
                {
                    var changeText = string.Format("Set {0} from {1} to Text", colDesc.ColumnName, colDesc.ValueListColumnType);
                    // Retyping a column named "Key" or "Schlüssel" is logged as a warning and
                    // stops once in an attached debugger; other names are only logged at Info.
                    if (colDesc.ColumnName == "Key" || colDesc.ColumnName == "Schlüssel")
                    {
                        _log.Warn(changeText);
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(changeText);
                    }
                    else
                    {
                        _log.Info(changeText);
                    }
                    colDesc.ValueListColumnType = ValueListColumnType.Text;
                    modified = true;
                }
            }
            return modified;
        }
        /// <summary>
        /// Retypes the first column whose name equals key (case-sensitive) to TextKeyColumn without
        /// touching other columns, so any existing key columns stay as they are. The
        /// ArgumentException uses key as its parameter name.
        /// </summary>
        private static void SetColumnAsKeyColumn(string key, List<ValueListColumnDescription> valueListColumnDescriptions)
        {
            var colDesc = valueListColumnDescriptions.Find(desc => desc.ColumnName == key);
            if (colDesc==null)
            {
                throw new ArgumentException("Standard-Schlüssel-Spalte in Werteliste nicht vorhanden.", key);
            }
            _log.Info(string.Format("Set {0} from {1} to Key",colDesc.ColumnName, colDesc.ValueListColumnType));
            colDesc.ValueListColumnType = ValueListColumnType.TextKeyColumn;
        }


        /// <summary>
        /// Resolves the service on every access with Ninject's TryGet, which yields null rather
        /// than throwing when no binding resolves.
        /// </summary>
        public ITranslationService TranslationService
        {
            get
            {
                var service = IoC_Kernel.Kernel.Instance.TryGet<ITranslationService>();
                return service;
            }
        }
        /// <summary>
        /// Looks for a primary-key constraint on LogEntries in INFORMATION_SCHEMA and, if none is
        /// found, runs the embedded CreatePrimaryIndexForLogEntriesTable script and reports how
        /// long it took. ExecuteScalar returns the first key column name or null, and a non-blank
        /// name counts as an existing key. The connection is closed in finally right after the
        /// check, before it is handed to SqlScriptRunner.
        /// </summary>
        private protected void CreatePrimaryKeyColumnForLogEntries(WriteLog writeInfoToUi)
        {
            writeInfoToUi("Prüfe Primärschlüssel für LogEntries");
            bool hasPrimaryKey;
            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var connection = dbConnectionFactory.LastSetupDbConnection;

            if (!connection.IsOpen)
            {
                connection.OpenConnection();
            }
            using (IDbCommand command = Statics.GetCommand(@"SELECT Col.Column_Name from  
    INFORMATION_SCHEMA.TABLE_CONSTRAINTS Tab,  
    INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE Col  
 WHERE  
 Col.Constraint_Name = Tab.Constraint_Name  
 AND Col.Table_Name = Tab.Table_Name 
 AND Tab.Constraint_Type = 'PRIMARY KEY' 
 AND Col.Table_Name = 'LogEntries'", connection))
            {
                try
                {
                    string name = command.ExecuteScalar() as string;
                    hasPrimaryKey = !string.IsNullOrWhiteSpace(name);
                }
                finally
                {
                    connection.Close();
                }
            }
            if (hasPrimaryKey)
            {
                writeInfoToUi("Primärschlüssel für LogEntries vorhanden");
            }
            else
            {
                //Creating primary key
                writeInfoToUi("Primärschlüssel für LogEntries anlegen ... (Achtung kann je nach größe der Datenbank mehrere Minuten dauern)");
                // The stopwatch wraps only the script run, so the reported duration covers just
                // the key creation.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                var scriptRunner = new SqlScriptRunner(connection);
                scriptRunner.RunScriptFile(Resources.CreatePrimaryIndexForLogEntriesTable, false, false);
                sw.Stop();
                writeInfoToUi("Primärschlüssel für LogEntries in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed) + " angelegt ...");
            }
        }
        /// <summary>
        /// A revision part of 999 in the assembly file version marks the build as unstable; this is
        /// logged at Info when enabled and is always shown in the UI.
        /// </summary>
        protected void CheckCurrentAssemblyFileVersion(WriteLog writeInfoToUi)
        {
            var assemblyFileVersion = VersionHelper.GetAssemblyFileVersion();
            var isUnstableVersion = assemblyFileVersion.Revision == 999; //unstable version
            if (isUnstableVersion)
            {
                var msg = string.Format("Achtung die Version {0} ist als unstabil gekennzeichnet",
                    assemblyFileVersion);
                if (_log.IsInfoEnabled) _log.Info(msg);
                writeInfoToUi(msg);
            }

        }
        /// <summary>
        /// Loads all value lists through the given factory, collects the group columns present in
        /// each list table, then adds what is missing. Any exception is shown in the UI and
        /// rethrown with throw, which keeps the original stack trace and stops the remaining lists.
        /// </summary>
        protected void CheckAndCorrectGroupColumnsOfAllValueLists(IServiceFactory serviceFactory, WriteLog writeInfoToUi)
        {
            try
            {
                writeInfoToUi("Prüfung/Korrektur der Gruppierungsfelder aller Wertelisten ...");
                var valueListService = serviceFactory.Get<IValueListService>();
                var valueLists = valueListService.GetValueLists();
                var groupColumnInformation = LoadGroupColumnInformationForValuelists(valueLists);
                AddGroupColumnsToValueListsIfNotExist(groupColumnInformation, writeInfoToUi);
                writeInfoToUi("Prüfung/Korrektur der Gruppierungsfelder abgeschlossen");
            }
            catch (Exception ex)
            {
                writeInfoToUi(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// For each list id, checks that Value_{id} exists, adds GroupId and then IsGroup when
        /// missing (names compared case-insensitively), and only then ensures the index and foreign
        /// key, which both refer to those columns. Missing tables are reported in the UI and
        /// skipped.
        /// </summary>
        private void AddGroupColumnsToValueListsIfNotExist(Dictionary<int, List<string>> groupColumnInformation, WriteLog writeInfoToUi)
        {
            foreach (var groupColumnInfo in groupColumnInformation)
            {
                var tableName = $"Value_{groupColumnInfo.Key}";
                if (!TableExists(tableName))
                {
                    writeInfoToUi($"## Datenbanktabelle \'{tableName}\' für Werteliste {groupColumnInfo.Key} existiert nicht ...");
                    continue;
                }
                var columnNames = groupColumnInfo.Value;
                if (!columnNames.Contains("GroupId", StringComparer.OrdinalIgnoreCase))
                {
                    writeInfoToUi($"{"GroupId"} Spalte erstellen in Werteliste {groupColumnInfo.Key} ...");
                    AddGroupIdColumnToValuelistTable(groupColumnInfo.Key);
                }
                if (!columnNames.Contains("IsGroup", StringComparer.OrdinalIgnoreCase))
                {
                    writeInfoToUi($"{"IsGroup"} Spalte erstellen in Werteliste {groupColumnInfo.Key} ...");
                    AddIsGroupColumnToValuelistTable(groupColumnInfo.Key);
                }
                AddIndexAndKeysForGroupColumns(groupColumnInfo.Key, writeInfoToUi);
            }
        }
        

        /// <summary>
        /// Maps each value-list id to the group column names already present in its value_{id}
        /// table. Schluesseldatei lists are left out, and a repeated id is queried only once. A
        /// table with neither column, or no table at all, maps to an empty list because
        /// INFORMATION_SCHEMA returns no rows. Example: a table with only IsGroup maps to
        /// ["IsGroup"], so only GroupId is added later. An empty input returns an empty map without
        /// touching the database.
        /// </summary>
        private Dictionary<int, List<string>> LoadGroupColumnInformationForValuelists(List<IValueList> valueLists)
        {
            if (valueLists == null) throw new ArgumentNullException("valueLists");
            var result = new Dictionary<int, List<string>>();
            if (valueLists.Count == 0) return result;

            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var connection = dbConnectionFactory.LastSetupDbConnection;

            if (!connection.IsOpen) connection.OpenConnection();
            try
            {
                foreach (var valueList in valueLists)
                {
                    if (result.ContainsKey(valueList.Id)) continue;

                    if (valueList.ListType == ValueListType.Value.Schluesseldatei) continue;

                    var groupColumnNames = new List<string>();

                    using (IDbCommand command =
                        Statics.GetCommand(
                            $"select COLUMN_NAME from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = 'value_{valueList.Id}' AND COLUMN_NAME IN ('IsGroup','GroupId')",
                            connection))

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                groupColumnNames.Add(reader.GetString(0));
                            }
                        }
                    result[valueList.Id] = groupColumnNames;
                }
            }
            finally
            {
                connection.Close();
            }
            return result;
        }

        /// <summary>
        /// Adds IsGroup as a non-null bit with the named default DF_Value_{id}_IsGroup of 0, so
        /// rows that already exist get 0 and the NOT NULL column can be added to a non-empty table.
        /// The shared connection is closed afterwards even if it was open on entry.
        /// </summary>
        private void AddIsGroupColumnToValuelistTable(int valueListId)
        {
            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var connection = dbConnectionFactory.LastSetupDbConnection;

            if (!connection.IsOpen) connection.OpenConnection();
            try
            {
                using (IDbCommand command = Statics.GetCommand($"ALTER TABLE dbo.Value_{valueListId} ADD IsGroup bit NOT NULL CONSTRAINT DF_Value_{valueListId}_IsGroup DEFAULT ((0))", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                connection.Close();
            }
        }
        /// <summary>
        /// GroupId is added as a nullable int, so rows that already exist get NULL.
        /// </summary>
        private void AddGroupIdColumnToValuelistTable(int valueListId)
        {
            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var connection = dbConnectionFactory.LastSetupDbConnection;

            if (!connection.IsOpen) connection.OpenConnection();
            try
            {
                using (IDbCommand command = Statics.GetCommand($"ALTER TABLE dbo.Value_{valueListId} ADD GroupId int NULL", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                connection.Close();
            }
        }


        /// <summary>
        /// Creates, when absent, a unique index over IsGroup, GroupId and Id, and a foreign key
        /// from GroupId to Id of the same table, so a non-null GroupId has to name a row of the
        /// same list. The existence checks cast COUNT(*) to bit, giving false for zero; if the
        /// scalar is not a bool, nothing is created. Each command object is reused for its create
        /// statement after the check.
        /// </summary>
        private void AddIndexAndKeysForGroupColumns(int valuelistId, WriteLog writeInfoToUi)
        {
            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var connection = dbConnectionFactory.LastSetupDbConnection;
            if (!connection.IsOpen) connection.OpenConnection();
            try
            {
                var schema = "dbo";
                using (IDbCommand command = Statics.GetCommand(string.Format("SELECT CAST(Count(*) as bit) FROM sys.indexes WHERE name='IX_GroupValue_Value_{0}' AND object_id = OBJECT_ID('{1}.Value_{0}');",
                    valuelistId, schema), connection))
                {

                    var indexExists = command.ExecuteScalar();
                    if (indexExists is bool && ((bool)indexExists == false))
                    {
                        command.CommandText = $" CREATE UNIQUE NONCLUSTERED INDEX [IX_GroupValue_Value_{valuelistId}] ON Value_{valuelistId} ( [IsGroup] ASC, [GroupId] ASC, [Id] ASC ) ON [PRIMARY];";
                        command.ExecuteNonQuery();
                        writeInfoToUi($"Index [IX_GroupValue_Value_{valuelistId}] erstellt");
                    }
                }
                using (IDbCommand command = Statics.GetCommand($"SELECT CAST(Count(*) as bit) FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS WHERE CONSTRAINT_NAME ='FK_IdGroupIdValue_{valuelistId}';"
                    , connection))
                {
                    var keyExists = command.ExecuteScalar();
                    if (keyExists is bool && ((bool)keyExists == false))
                    {
                        command.CommandText = $"ALTER TABLE Value_{valuelistId} WITH CHECK ADD CONSTRAINT [FK_IdGroupIdValue_{valuelistId}] FOREIGN KEY([GroupId]) REFERENCES Value_{valuelistId} ([Id]);";
                        command.ExecuteNonQuery();
                        writeInfoToUi($"Schlüssel [FK_IdGroupIdValue_{valuelistId}] erstellt");
                    }
                }
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Closes the connection only if this method opened it, so a caller that already holds the
        /// shared connection open keeps it open.
        /// </summary>
        private bool TableExists(string tableName)
        {
            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var connection = dbConnectionFactory.LastSetupDbConnection;
            bool connectionWasOpenedWithinThisMethod = false;
            if (!connection.IsOpen)
            {
                connectionWasOpenedWithinThisMethod = true;
                connection.OpenConnection();
            }
            try
            {
                return Database.TableExists(tableName, connection.Connection);
            }
            finally
            {
                if (connectionWasOpenedWithinThisMethod)
                    connection.Close();
            }
        }
        /// <summary>
        /// Runs the SQL on a freshly created connection that the using block disposes, not on the
        /// shared LastSetupDbConnection. The elapsed milliseconds and the affected-row count
        /// reported by SqlCommandExecuter go to the Info log.
        /// </summary>
        public void ExecuteCommand(string sqlQuery, bool showTime)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int affectedRows = 0;

            var connectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

            using (var connection = connectionFactory.Create())
            {
                connection.Open();
                var executer = new SqlCommandExecuter(connection.Connection);
                affectedRows = executer.ExecuteCommand(sqlQuery);
            }

            sw.Stop();
            var message = $"Executed in {sw.ElapsedMilliseconds}ms ({affectedRows} Rows affected)";

            _log.Info(message);
        }
    }
}
