/*
 * Fills document fields and line-item cells from the columns of value-list rows, and can first
 * fill value-list fields from the fields their columns name as a source. The public entry point
 * stores the container for logging, runs the optional source-field fill, then runs the document
 * pass. The document pass walks the document's field results and then each line-item table row.
 * For every value-list field whose chosen row has columns with a target field name, it parses the
 * column text into that target, and recurses when the parsed value is itself a row. A static
 * timestamp shared by all instances limits each pass to results stamped since the previous pass
 * finished. Date format conflicts are settled by matching candidates against a configured
 * day-month-year order.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// One instance holds the container between the entry point and WriteLog, while the check date
    /// is static and so is shared by every instance.
    /// </summary>
    public class SetFieldOrCellByValueListEntry
    {
        /// <summary>
        /// Resolved from the IoC kernel when the object is constructed; only WriteLog uses it, to
        /// write entries into the per-document log.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Assigned by the container entry point before any logging; WriteLog reads the document
        /// from it, so WriteLog needs that entry point to have run first.
        /// </summary>
        private RecognitionContainer _recognitionContainer;

        private static readonly ILog _log = LogManager.GetLogger(typeof(SetFieldOrCellByValueListEntry));

        /// <summary>
        /// End time of the last document pass, shared by every instance. Results and cells whose
        /// RecognitionDate is earlier are skipped. Values written during a pass are stamped with
        /// DateTime.Now before this is set at the end, so they are skipped next time unless
        /// restamped. Example: a pass writes a value at 10:00:01 and ends at 10:00:02; on the next
        /// pass that value is not revisited. MinValue means nothing is skipped.
        /// </summary>
        private static DateTime _lastSetFieldsByValueListsRun = DateTime.MinValue;

        /// <summary>
        /// Returns the shared check date to MinValue, so the next pass on any instance processes
        /// every result and cell regardless of its date.
        /// </summary>
        public static void ResetCheckDate()
        {
            _lastSetFieldsByValueListsRun = DateTime.MinValue;
        }

        /// <summary>
        /// Rejects a null container and stores it for WriteLog. It then fills value-list fields
        /// from their source fields, and only after that runs the document pass. The fill stamps
        /// what it sets with DateTime.Now, which is later than the shared check date, so the pass
        /// that follows then propagates those rows' columns.
        /// </summary>
        public void SetFieldsByValueLists(RecognitionContainer recognitionContainer)
        {
            if (recognitionContainer == null)
            {
                throw new ArgumentNullException(nameof(recognitionContainer));
            }

            // Must happen before the first WriteLog call, which reads the document through this
            // field.
            _recognitionContainer = recognitionContainer;
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            WriteLog("Start SetFieldsByValueLists", "Debug");

            //Feldbefüllungen von Slebstlernvorgängen zurücksetzen
            SetFieldValuesBySourceFields(recognitionContainer);

            //Standard Ablauf durchführen
            var recognitionDocument = recognitionContainer.RecognitionDocument;
            // Calls the RecognitionDocument overload, which also moves the shared check date
            // forward when it ends.
            SetFieldsByValueLists(recognitionDocument);

            stopWatch.Stop();
            // The elapsed time covers both the source-field fill and the document pass.
            WriteLog($"Stop SetFieldsByValueLists after {stopWatch.ElapsedMilliseconds}ms", "Debug");
        }

        /// <summary>
        /// Writes one entry with the document's archive id and barcode text, the given log type,
        /// the current user name and a station name derived from the document's mode. The log type
        /// defaults to "Info"; the entry point passes "Debug".
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            var barcodetext = _recognitionContainer.RecognitionDocument.GetBarcode();
            _logService.Insert(
                    _recognitionContainer.RecognitionDocument.ArchiveId,
                    message,
                    barcodetext,
                    logtype,
                    EnvironmentTools.UserName,
                    LogServiceStationNames.GetStationNameByManagerMode(_recognitionContainer.RecognitionDocument
                .Mode));
        }

        /// <summary>
        /// Runs only when the profile setting SET_VALUES_BY_SOURCE_KEYS is true. For each
        /// value-list field among the profile's relevant fields, each CtControlType column that
        /// names a source field is checked. If the source result is non-empty and the target may be
        /// replaced, the source key is looked up in the field's value lists. A matching row then
        /// becomes the target's value.
        /// </summary>
        private static void SetFieldValuesBySourceFields(RecognitionContainer recognitionContainer)
        {
            var profile = recognitionContainer.Profile;
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.SET_VALUES_BY_SOURCE_KEYS, false))
            {
                int clientId = recognitionContainer.ClientId;
                // The source tag is chosen once per call. It is DatabaseBrLogic when
                // CanUpdatePositionsFromERPByBusinessRules is true for the client's external
                // number or globally, and Database otherwise. A missing client passes a null
                // number.
                RecognitionSource recognitionSource = profile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules,
                    false,
                    GetExternalNumberFromClient(clientId)?.ExternalNumber)
                    ? RecognitionSource.DatabaseBrLogic
                    : RecognitionSource.Database;
                // The outer try covers loading the profile fields. The inner try isolates each
                // field, so one misconfigured field is logged and the remaining fields are still
                // processed.
                try
                {
                    IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    List<Field> allFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);

                    foreach (Field field in allFieldsForProfile)
                    {
                        if(!field.IsValueList)
                        {
                            continue;
                        }

                        try
                        {
                            // SingleOrDefault throws when a field has more than one value list;
                            // the catch below logs that and moves on to the next field.
                            var valueList = field.ValueLists.SingleOrDefault();
                            if (valueList == null)
                            {
                                _log.ErrorFormat("Keine Werteliste hinter dem Feld {0} ({1}) hinterlegt.", field.DisplayName, field.InternalName);
                                continue;
                            }
                            // Only columns that name a source field are used to look up a value
                            // for this field.
                            List<ValueListColumnDescription> columnsForSourceField = valueList.ValueListDescription.ValueListColumnDescriptions
                                .Where(x => !string.IsNullOrWhiteSpace(x.ReferenceSourceFieldName)).ToList();

                            if (columnsForSourceField.Any())
                            {
                                foreach (ValueListColumnDescription columnDescription in columnsForSourceField)
                                {
                                    // Columns of any other column type are ignored even when they
                                    // name a source field.
                                    if (columnDescription.ValueListColumnType != ValueListColumnType.CtControlType)
                                    {
                                        continue;
                                    }

                                    // The source field is matched by internal name within the same
                                    // list of profile fields.
                                    var sourceField = allFieldsForProfile.FirstOrDefault(x => x.InternalName == columnDescription.ReferenceSourceFieldName);
                                    RecognitionResult sourceResult = recognitionContainer.RecognitionDocument.GetOrCreateFinalResult(sourceField);

                                    // An empty source leaves the target as it is.
                                    if (sourceResult != null && !sourceResult.IsEmpty)
                                    {
                                        RecognitionResult targetResult = recognitionContainer.RecognitionDocument.GetOrCreateFinalResult(field);

                                        // Protects values from other sources: a filled target is
                                        // replaced only when its current value itself came from a
                                        // database source. Example: a target typed by hand is
                                        // kept, while a target filled earlier from the database
                                        // may be refreshed.
                                        if (!targetResult.IsEmpty && targetResult.RecognitionSource.IsDatabase() == false)
                                        {
                                            continue;
                                        }

                                        // Identical text means the target already matches the
                                        // source, so no lookup is done.
                                        if(targetResult.Text == sourceResult.Text)
                                        {
                                            continue;
                                        }

                                        IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                                        // The search cache is built over this field's value lists,
                                        // each time a column qualifies.
                                        var databaseSearchCacheList = valueListService.CreateDatabaseSearchCache(field.ValueLists, false);
                                        // The lookup key is the source's text unless the source
                                        // holds a row, in which case the row's Key is used.
                                        // Example: a source showing "North Branch" whose row key
                                        // is "1001" is looked up by "1001".
                                        var keyToSearchDatabaseCacheFor = sourceResult.Text;
                                        if (sourceResult.InternalValueRow != null)
                                        {
                                            keyToSearchDatabaseCacheFor = sourceResult.InternalValueRow.Key;
                                        }
                                        // The lookup is scoped to the container's client id.
                                        var valueRow = databaseSearchCacheList
                                            .GetEntryByKey(keyToSearchDatabaseCacheFor, recognitionContainer.ClientId, null);
                                        if (valueRow != null)
                                        {
                                            // When no row matches, the target is left unchanged.
                                            // Otherwise the row is set, the source is tagged and
                                            // the result is stamped with the current time, so the
                                            // following document pass cascades this row's columns.
                                            targetResult.Set(valueRow);
                                            targetResult.RecognitionSource = recognitionSource;
                                            targetResult.RecognitionDate = DateTime.Now;
                                        }
                                    }
                                }
                            }
                        }catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Returns the full client record from the client service. Callers read ExternalNumber with
        /// ?., so a null client yields a null number.
        /// </summary>
        private static Client GetExternalNumberFromClient(int clientId)
        {
            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            Client client = clientService.Get(clientId);

            return client;
        }

        /// <summary>
        /// Rejects a null document. It propagates row columns for document field results first and
        /// then for each line-item table. Exceptions are logged, so the shared check date at the
        /// end is still updated after a failure.
        /// </summary>
        public void SetFieldsByValueLists(RecognitionDocument recognitionDocument)
        {
            if(recognitionDocument == null)
            {
                throw new ArgumentNullException(nameof(recognitionDocument));
            }

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                // The profile is loaded by the document's ProfileId and passed down for its custom
                // settings.
                var profile = profileService.GetById(recognitionDocument.ProfileId);

                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                //Feldwerte
                var allFieldResults = recognitionDocument.Results.Values.ToList();
                // The loop runs over a list built from Results before any propagation, so results
                // that propagation adds to the dictionary are not part of this loop; the recursion
                // handles them instead.
                for(int i = 0; i < allFieldResults.Count; i++)
                {
                    var fieldResult = allFieldResults[i];

                    // Results stamped before the previous pass ended were already handled and are
                    // skipped. Example: a pass ended at 10:00:02; a result from 09:59:00 is
                    // skipped and one from 10:05:00 is processed.
                    if (fieldResult.RecognitionDate < _lastSetFieldsByValueListsRun)
                    {
                        continue;
                    }

                    SetFieldsByValueLists(fieldResult, fieldService, recognitionDocument, profile);
                }

                //Positionswerte
                foreach (var lineItemDataTable in recognitionDocument.DataTables)
                {
                    // Tables without a positive TableId have no table definition to load and are
                    // skipped.
                    if (lineItemDataTable.TableId <= 0)
                    {
                        continue;
                    }

                    var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                    var table = lineItemService.GetTable(lineItemDataTable.TableId);

                    // Per-table try, so a failure in one table does not stop the other tables.
                    try
                    {
                        var fields = table.GetColumns();
                        foreach (var field in fields)
                        {
                            if(!field.IsValueList)
                            {
                                continue;
                            }

                            // Without a value list there is no row structure to read target
                            // columns from.
                            if(!field.ValueLists.Any())
                            {
                                _log.ErrorFormat("ValueList for {0} is not configured!", field.DisplayNameWithInternalName);
                                continue;
                            }

                            // Single throws when a column has more than one value list; the catch
                            // below then skips the rest of that table.
                            var valueList = field.ValueLists.Single();
                            // Only columns that name a target field drive propagation inside the
                            // row.
                            List<ValueListColumnDescription> columnsToFillFields = valueList.ValueListDescription.ValueListColumnDescriptions
                                .Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();

                            if (columnsToFillFields.Any())
                            {
                                // Each row is handled on its own; a cascade never leaves the row
                                // in which it started.
                                foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
                                {
                                    SetRowByValueLists(lineItemDataRow, field, columnsToFillFields, fields, lineItemDataTable, recognitionDocument, profile);
                                }
                            }
                        }
                    }catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }catch (Exception ex)
            {
                _log.Error(ex);
            }

            stopWatch.Stop();
            // Debug timing output only; the entry point writes its own timing to the document log.
            DebugCTTools.WriteLine4Debug($"SetFieldsByValueLists in {stopWatch.ElapsedMilliseconds}ms", true);

            // Set after all work and after any logged exception. Every value written in this pass
            // therefore carries an earlier stamp.
            _lastSetFieldsByValueListsRun = DateTime.Now;
        }

        /// <summary>
        /// Recursive header-field propagation. Nothing happens unless the result holds a non-dummy
        /// row, has a positive FieldId and belongs to a value-list field. For each column naming a
        /// target field, the column text is parsed for the target field and written if the target
        /// may be overwritten. The same method is then called on the target when the parsed value
        /// is a row, so chains like A fills B, and B fills C, resolve in one call.
        /// </summary>
        private static void SetFieldsByValueLists(
            RecognitionResult recognitionResult,
            IFieldService fieldService,
            RecognitionDocument recognitionDocument,
            Profile profile)
        {
            try
            {
                // Only row values carry column data; plain text values have nothing to propagate.
                var parentValue = recognitionResult.InternalValue as IValueRow;
                if(parentValue == null)
                {
                    return;
                }

                // Dummy rows are skipped and fill no targets.
                if (parentValue.IsDummy)
                {
                    return;
                }

                // Without a positive FieldId the field definition cannot be loaded.
                if (recognitionResult.FieldId <= 0)
                {
                    return;
                }

                Field changedField = fieldService.GetField(recognitionResult.FieldId);
                if(!changedField.IsValueList)
                {
                    return;
                }

                // Single throws unless the field has exactly one value list; the outer catch logs
                // it and ends this call.
                var valueList = changedField.ValueLists.Single();
                var columnsToFillFields = valueList.ValueListDescription.ValueListColumnDescriptions
                    .Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();

                if (columnsToFillFields.Any())
                {
                    int clientId = recognitionDocument.ClientId;
                    // These settings are read once per call, not once per column. The
                    // business-rule setting only selects the source tag written to targets.
                    bool allowPositionUpdates = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules,
                        false,
                        GetExternalNumberFromClient(clientId)?.ExternalNumber);

                    // When true, targets are overwritten even if their current value came from a
                    // non-database source.
                    bool fieldLogicCanOverwriteValues = profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.TargetFieldLogicCanOverwriteValues,
                        false);

                    RecognitionSource recognitionSource = allowPositionUpdates ? RecognitionSource.DatabaseBrLogic : RecognitionSource.Database;

                    foreach (ValueListColumnDescription columnDescription in columnsToFillFields)
                    {
                        try
                        {
                            string valueReferenceTargetFieldName = columnDescription.ReferenceTargetFieldName;

                            //Feld in der Spalte verlinkt -> Feldwert setzen
                            if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName))
                            {
                                continue;
                            }

                            // Traces which target is set, from which row, by which field.
                            _log.InfoFormat("Set {0} by {1} of {2}!", valueReferenceTargetFieldName, parentValue, recognitionResult.FieldName);

                            // The target result is found by internal name or display name among
                            // the current results, and the first match wins.
                            RecognitionResult valueRecognitionResult = recognitionDocument.Results.Values
                                .FirstOrDefault(x => x.InternalNameOfField == valueReferenceTargetFieldName
                                || x.FieldName == valueReferenceTargetFieldName);

                            Field field = null;
                            // The field is resolved from the found result's FieldId when
                            // available. Otherwise TryGetField is tried by name, then the lookup
                            // by internal name. If neither finds it, the column is skipped.
                            if (valueRecognitionResult != null && valueRecognitionResult.FieldId > 0)
                            {
                                field = fieldService.GetField(valueRecognitionResult.FieldId);
                            }

                            if (field == null)
                            {
                                field = fieldService.TryGetField(valueReferenceTargetFieldName) ?? fieldService.GetFieldByInternalName(valueReferenceTargetFieldName);
                            }

                            if (field == null)
                            {
                                continue;
                            }

                            if (valueRecognitionResult == null)
                            {
                                // A target without a result yet gets one created, so a row can
                                // fill fields that recognition left unset.
                                valueRecognitionResult = recognitionDocument.GetOrCreateFinalResult(field);
                            }

                            if (valueRecognitionResult != null)
                            {
                                // Overwrite rule: the target is replaced only if it is blank, came
                                // from a database source, or the overwrite setting is on. Example:
                                // target text from another source with the setting off causes this
                                // column to be skipped.
                                if (string.IsNullOrWhiteSpace(valueRecognitionResult.Text) || valueRecognitionResult.RecognitionSource.IsDatabase() || fieldLogicCanOverwriteValues)
                                {
                                    // A column missing from the row's data is skipped; attached
                                    // debuggers break once.
                                    if (!parentValue.RowData.ContainsKey(columnDescription.ColumnName))
                                    {
                                        _log.WarnFormat("");
                                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce($"Spalte {columnDescription.ColumnName} nicht vorhanden!");

                                        continue;
                                    }

                                    // A null cell becomes an empty string and is skipped below, so
                                    // empty row values never clear a target.
                                    string textToParse = parentValue.RowData[columnDescription.ColumnName]?.ToString() ?? "";
                                    if (!string.IsNullOrWhiteSpace(textToParse))
                                    {
                                        // Unchanged text is skipped before parsing, which also
                                        // avoids recursing on a target that already holds this
                                        // value.
                                        if (valueRecognitionResult.Text == textToParse)
                                        {
                                            continue;
                                        }

                                        var fieldTextParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();

                                        // The column text is parsed according to the target
                                        // field's format for this client.
                                        ParseResult parseResult = fieldTextParser.Parse(field, textToParse, clientId);
                                        if (!parseResult.Matched)
                                        {
                                            //Format Konflikt resolven
                                            if (parseResult.HasFormatConflict)
                                            {
                                                // SolveConflict may change parseResult in place,
                                                // setting Matched, ParsedValue and ParsedText, so
                                                // Matched is checked again below.
                                                SolveConflict(clientId, parseResult, field, textToParse);
                                            }

                                            //Nochmal prüfen ob ein Wert gecached ist
                                            if (!parseResult.Matched)
                                            {
                                                // Still unmatched: the reason goes into the document
                                                // log and the error log, and this column is skipped.
                                                var reasonForMismatch = "Entweder sind die Importdaten falsch oder der Feldtyp muss angepasst werden";
                                                var reasonForMismatch2 = $"{textToParse} konnte nicht für {field.DisplayName} umgewandelt werden!";
                                                IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(
                                                    recognitionDocument,
                                                    reasonForMismatch + Environment.NewLine + reasonForMismatch2,
                                                    "Error");

                                                _log.Error(reasonForMismatch2);
                                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(reasonForMismatch);

                                                continue;
                                            }
                                        }

                                        // A parse that produces blank text writes nothing.
                                        if(string.IsNullOrWhiteSpace(parseResult.ParsedText))
                                        {
                                            continue;
                                        }

                                        var oldValue = valueRecognitionResult.Text;
                                        if((object)oldValue == parseResult.ParsedValue)
                                        {
                                            continue;
                                        }

                                        // The target takes the parsed text and value plus the page
                                        // and region of the driving result, and is stamped with
                                        // the current time.
                                        valueRecognitionResult.Set(parseResult.ParsedText, parseResult.ParsedValue);
                                        valueRecognitionResult.Page = recognitionResult.Page;
                                        valueRecognitionResult.Region = recognitionResult.Region;
                                        valueRecognitionResult.RecognitionDate = DateTime.Now;

                                        // The document log records the driving field and value and
                                        // the target's old and new text.
                                        var logInfo = "Durch das Feld " + changedField.DisplayName + " mit dem Wert '" + recognitionResult.Text + "' wurde in dem Feld " + field.DisplayName + " der Wert '" + oldValue + "' ersetzt durch '" + parseResult.ParsedText + "'";
                                        IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(
                                            recognitionDocument,
                                            logInfo,
                                            "Info");

                                        // The target is tagged with the chosen source, the
                                        // document's client and the document's profile.
                                        valueRecognitionResult.RecognitionSource = recognitionSource;
                                        valueRecognitionResult.ClientId = clientId;
                                        valueRecognitionResult.ProfileId = recognitionDocument.ProfileId;

                                        // A parsed row is propagated further through this same
                                        // method.
                                        if ((parseResult.ParsedValue as IValueRow) != null)
                                        {
                                            SetFieldsByValueLists(valueRecognitionResult, fieldService, recognitionDocument, profile);
                                        }
                                    }
                                }
                            }
                        }catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }
            }catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Row-level counterpart of the field propagation. It works only on cells of one row and on
        /// target columns found among the table's own column fields. There is no overwrite setting:
        /// only blank or database-sourced cells are replaced.
        /// </summary>
        private void SetRowByValueLists(
            LineItemDataRow lineItemDataRow,
            Field changedColumn,
            List<ValueListColumnDescription> columsToFillFields,
            List<Field> fields,
            LineItemDataTable lineItemDataTable,
            RecognitionDocument recognitionDocument,
            Profile profile)
        {
            try
            {
                // The driving cell must exist, have text and hold an internal value; otherwise
                // there is no row to read columns from.
                LineItemDataCell changedCell = lineItemDataRow.GetCellByFieldId(changedColumn.Id);
                if (changedCell == null || string.IsNullOrWhiteSpace(changedCell.Text) || changedCell.InternalValue == null)
                {
                    return;
                }

                // Cells stamped before the previous pass ended are skipped. Cells written by the
                // recursion below are stamped now, so they pass this check.
                if(changedCell.RecognitionResult.RecognitionDate < _lastSetFieldsByValueListsRun)
                {
                    return;
                }

                if(!columsToFillFields.Any())
                {
                    return;
                }

                int clientId = recognitionDocument.ClientId;
                // The source tag is chosen the same way as for header fields, once per call.
                bool allowPositionUpdates = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules,
                        false,
                        GetExternalNumberFromClient(clientId)?.ExternalNumber);

                RecognitionSource recognitionSource = allowPositionUpdates ? RecognitionSource.DatabaseBrLogic : RecognitionSource.Database;

                foreach (var columnDescription in columsToFillFields)
                {
                    try
                    {
                        string valueReferenceTargetFieldName = columnDescription.ReferenceTargetFieldName;

                        //Spalte in der Spalte verlinkt -> Spaltenwert setzen
                        if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName))
                        {
                            continue;
                        }

                        // The target column is matched only by internal name among the table's
                        // column fields; a miss is warned and skipped.
                        Field targetField = fields.FirstOrDefault(x => x.InternalName == valueReferenceTargetFieldName);
                        if(targetField == null)
                        {
                            _log.WarnFormatOrConsole($"SetRowByValueLists> Can not find TargetField: {valueReferenceTargetFieldName} for Changed Column: {changedColumn.InternalName} / FieldId: {changedColumn.Id} on Table {lineItemDataTable.InternalName}");
                            continue;
                        }

                        // A column whose target is its own field is skipped, so a row never
                        // rewrites the cell that drives it.
                        if(targetField.Id == changedColumn.Id)
                        {
                            continue;
                        }

                        // The table's column is looked up by internal name or name; if it is
                        // absent, the column is skipped without a message.
                        var cell = lineItemDataTable.GetColumnByInternalNameOrName(valueReferenceTargetFieldName);
                        if (cell != null)
                        {
                            // GetOrCreateCell ensures the row has a cell for the target column
                            // before it is checked or filled.
                            LineItemDataCell loopTargetLineItemDataCell = lineItemDataRow.GetOrCreateCell(cell);

                            var parentValue = changedCell.InternalValue as IValueRow;

                            // Only blank cells or cells whose value came from a database source
                            // are replaced; values from any other source are kept.
                            if (string.IsNullOrWhiteSpace(loopTargetLineItemDataCell.Text) || loopTargetLineItemDataCell.RecognitionSource.IsDatabase())
                            {
                                if (!parentValue.RowData.ContainsKey(columnDescription.ColumnName))
                                {
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce($"Spalte {columnDescription.ColumnName} nicht vorhanden!");

                                    continue;
                                }

                                // A null row value becomes an empty string and is skipped, so
                                // empty values never clear a cell.
                                string textToParse = parentValue.RowData[columnDescription.ColumnName]?.ToString() ?? "";
                                if (!string.IsNullOrWhiteSpace(textToParse))
                                {
                                    // Same text means nothing changes and no cascade is started.
                                    if (textToParse == loopTargetLineItemDataCell.Text)
                                    {
                                        continue;
                                    }

                                    var fieldTextParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();

                                    ParseResult parseResult = fieldTextParser.Parse(targetField, textToParse, clientId);
                                    if (!parseResult.Matched)
                                    {
                                        //Konflikt resolven
                                        if (parseResult.HasFormatConflict)
                                        {
                                            // SolveConflict may mark parseResult as matched in
                                            // place, hence the second check below.
                                            SolveConflict(clientId, parseResult, targetField, textToParse);
                                        }

                                        //Nochmal prüfen ob ein Wert gecached ist
                                        if (!parseResult.Matched)
                                        {
                                            // Unlike the header path, a failed parse here is only
                                            // warned in the error log and not written to the
                                            // document log.
                                            _log.WarnFormat("{0} konnte nicht für {1} umgewandelt werden!", textToParse, targetField.DisplayName);
                                            continue;
                                        }
                                    }


                                    if (string.IsNullOrWhiteSpace(parseResult.ParsedText))
                                    {
                                        continue;
                                    }

                                    var oldText = loopTargetLineItemDataCell.Text;
                                    // The cell takes the parsed text and value plus the driving
                                    // cell's page and region, and is stamped with the current
                                    // time.
                                    loopTargetLineItemDataCell.Set(parseResult.ParsedText, parseResult.ParsedValue);
                                    loopTargetLineItemDataCell.Page = changedCell.Page;
                                    loopTargetLineItemDataCell.Region = changedCell.Region;
                                    loopTargetLineItemDataCell.RecognitionDate = DateTime.Now;

                                    var logInfo = "Durch die Spalte " + changedColumn.DisplayName + " mit dem Wert '" + changedCell.Text
                                        + "' wurde in der Spalte " + targetField.DisplayName + " der Wert '" + oldText
                                        + "' ersetzt durch '" + parseResult.ParsedText + "'";
                                    IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(
                                        recognitionDocument,
                                        logInfo,
                                        "Info");

                                    // Only the source tag is set on cells; client and profile are
                                    // not set here as they are for header results.
                                    loopTargetLineItemDataCell.RecognitionSource = recognitionSource;
                                    // A parsed row cascades further in the same row when the
                                    // target column is itself a value list with target columns.
                                    // Single throws unless there is exactly one value list, and
                                    // the catch below then skips this column.
                                    var examineParentValue = parseResult.ParsedValue as IValueRow;
                                    if (examineParentValue != null)
                                    {
                                        if (targetField.IsValueList)
                                        {
                                            var valueList = targetField.ValueLists.Single();
                                            var columnsToFillFields = valueList.ValueListDescription.ValueListColumnDescriptions
                                                .Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();

                                            if (columnsToFillFields.Any())
                                            {
                                                SetRowByValueLists(lineItemDataRow, targetField, columnsToFillFields, fields, lineItemDataTable, recognitionDocument, profile);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch(Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Works only for date fields that have a format conflict, and changes parseResult in
        /// place. The candidate chosen is the first successful date format whose extracted order
        /// equals the default order configured on the default profile. If none matches, parseResult
        /// stays unmatched and the caller skips the value.
        /// </summary>
        private static void SolveConflict(int clientId, ParseResult parseResult, Field field, string textToParse)
        {
            if (!parseResult.HasFormatConflict)
            {
                return;
            }

            if (@field.IsDateType())
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                Profile defaultProfile = profileService.GetDefaultProfile();

                // Stays empty when the id is not positive or no client is found, and is then
                // passed as the client number for the setting lookup.
                var clientNumber = "";
                if (clientId > 0)
                {
                    IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    Client client = clientService.Get(clientId);
                    if(client != null)
                    {
                        clientNumber = client.ExternalNumber;
                    }
                }

                // The order comes from the default profile, not from the document's profile, with
                // "dMy" as the fallback value.
                var defaultDateFormatOrder = defaultProfile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.DateTimeFormat_DEFAULT_ORDER, "dMy",
                    clientNumber);

                if (!string.IsNullOrWhiteSpace(defaultDateFormatOrder))
                {
                    // The configured order and each candidate's format string are reduced by the
                    // same extractor and compared. A configured order whose reduced form is empty
                    // or not three characters long is reported as invalid.
                    var dmy = valreza.CaptureIntelligence.Services.Normalizations.FormatStringExtractor.GetDMYFromFormatString(defaultDateFormatOrder);
                    if(!string.IsNullOrWhiteSpace(dmy) && dmy.Length == 3)
                    {
                        FormatResult formatRes = null;

                        // Candidates are checked in FormatResults order, and the first successful
                        // date format with the same order wins.
                        foreach (var res in parseResult.FormatResults)
                        {
                            if(res.Success)
                            {
                                if(res.Format.FormatProvider is valreza.CaptureIntelligence.Services.FormatProvider.DateTimeFormatProvider dtTestFormat)
                                {
                                    var dmy2 = valreza.CaptureIntelligence.Services.Normalizations.FormatStringExtractor.GetDMYFromFormatString(dtTestFormat.FormatString);
                                    if(dmy2 == dmy)
                                    {
                                        formatRes = res;
                                        break;
                                    }
                                }
                            }
                        }

                        if (formatRes != null)
                        {
                            _log.InfoFormat("{0} selected for {1}", formatRes, textToParse);

                            // The conflict is cleared and the candidate's internal result is
                            // taken. The text is the short date string of the current culture when
                            // it is a DateTime, otherwise its ToString. Matched is set so the
                            // caller continues with the value.
                            parseResult.HasFormatConflict = false;
                            parseResult.ParsedValue = formatRes.InternalResult;

                            var parsedDateTime = formatRes.InternalResult as DateTime?;
                            if (parsedDateTime.HasValue)
                            {
                                parseResult.ParsedText = parsedDateTime.Value.ToShortDateString();
                            }
                            else
                            {
                                parseResult.ParsedText = parseResult.ParsedValue?.ToString() ?? "";
                            }

                            parseResult.Matched = true;
                            parseResult.Message = string.Empty;
                        }

                    }
                    else
                    {
                        // No candidate is picked, and parseResult stays unmatched.
                        _log.ErrorFormat("{0} ist keine gültige Datumreihenfolge! (e.g. 'dMy')", defaultDateFormatOrder);
                    }
                }
            }
        }
    }
}
