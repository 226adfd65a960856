/*
 * Checks whether the line-item tables recognized on a document are complete by comparing the sum
 * of a reference column against a header sum field, within a tolerance. GetLineItemDataTables and
 * GetLineItemDataTable choose which recognized tables to check: either those named in the custom
 * settings result, or the doctype's single active table, falling back to "Invoice Line Items".
 * AreLineItemTablesCompleteByReference runs IsLineItemTableCompleteByReference on each chosen
 * table; that method resolves the reference fields and calls IsTableSumEqual. CheckTable goes
 * further and also requires one given field to be filled in every data row. Services are fetched
 * from the IoC kernel on every call, and the instance settings HeaderSumField, TableColumnField,
 * OnlySave and TableNamesToCheck must be set before a check runs if they are to change its
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// Abstract base for booking conditions that judge line-item completeness; each check reports
    /// its outcome through WriteLog and returns a bool.
    /// </summary>
    public abstract class LineItemConditionBase : BookingConditionLineItemBase
    {
        /// <summary>
        /// Shared by all instances; used only for failures while resolving table names in
        /// AreLineItemTablesCompleteByReference and for candidate info in OnlySave mode.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemConditionBase));

        /// <summary>
        /// Haelt die zu überprüfenden Positionsdatentabellen vor
        /// </summary>
        private readonly List<string> _tableNamesToCheck = new List<string>();

        /// <summary>
        /// Haelt die zu überprüfenden Positionsdatentabellen vor
        /// </summary>
        public List<string> TableNamesToCheck => _tableNamesToCheck;

        /// <summary>
        /// ermittelt je nach Dokumententyp die passende Positionsdatentabelle.
        /// </summary>
        /// <returns>passende Positionsdatentabelle (Lieferschein / Rechnung)</returns>
        protected string GetPositionTableForDoctype()
        {
            // The doctype from ValidateDoctype is dereferenced directly below, so the call must
            // supply one.
            ValidateDoctype(out var doctype, out _, true);

            // A delivery note is recognized either by its standard doctype or by the name
            // "Lieferschein"; every other doctype gets the invoice table name.
            if (doctype.StandardDoctype == StandardDoctype.DeliveryNote || doctype.Name == "Lieferschein")
            {
                return "Delivery note Line Items";
            }
            else
            {
                return "Invoice Line Items";
            }
        }

        /// <summary>
        /// prueft, ob die Positionsdatentabellen vollstaendig sind und gibt das Ergebnis der Pruefung zurueck.
        /// </summary>
        /// <param name="container"> Ergebnis-Container des Dokumentes</param>
        /// <param name="internalResult"> Kundenspezifische Einstellungen</param>
        /// <param name="lineItemDataTables"> zu pruefende Positionsdatentabellen</param>
        /// <param name="skipIgnoredStatisticTables">Ignore LineItems to skip if Statistik is turned off</param>
        /// <param name="nokTables"></param>
        /// <returns>         
        /// <para> -> true : der Positionsdatentabellen sind vollstaendig. </para>
        /// <para> -> false: der Positionsdatentabellen sind nicht vollstaendig. </para>
        /// </returns>
        protected bool AreLineItemTablesCompleteByReference(DocumentContainer container, InternalCustomSettingsResult internalResult, List<LineItemDataTable> lineItemDataTables, bool skipIgnoredStatisticTables = false, List<string> nokTables = null)
        {
            // An empty list logs a missing position table and ends in the final return false.
            if (lineItemDataTables.Any())
            {
                // tableNamesFound records that at least one table passed the name filter; korFound
                // records that the invoice table was among the filtered matches.
                bool tableNamesFound = false, korFound = false;

                foreach (LineItemDataTable lineItemDataTable in lineItemDataTables)
                {
                    // The name filter applies only when TableNamesToCheck has entries, and a table
                    // matches by either its TableName or its InternalName.
                    if (TableNamesToCheck.Any())
                    {
                        if (TableNamesToCheck.Contains(lineItemDataTable.TableName) || TableNamesToCheck.Contains(lineItemDataTable.InternalName))
                        {
                            tableNamesFound = true;
                            // korFound can only become true inside the filter branch, so without a
                            // filter BookingTableToUse is never changed here.
                            if (lineItemDataTable.InternalName == "Invoice Line Items")
                            {
                                korFound = true;
                            }
                        }
                        else
                        {
                            // Tables outside the filter are skipped without any check and do not
                            // affect the result.
                            continue;
                        }
                    }
                    else
                    {
                        // With no filter every table counts as found and is checked.
                        tableNamesFound = true;
                    }

                    // PositionsDatenTabelle prüfen
                    bool result = IsLineItemTableCompleteByReference(container, internalResult, lineItemDataTable, skipIgnoredStatisticTables); // Buchungstabelle prüfen
                    // The first failing table ends the method; tables after it are not checked,
                    // and at most one name is added to nokTables.
                    if (!result)
                    {
                        try
                        {
                            // nokTables is optional; the display name is looked up again by
                            // TableId, and any exception from that lookup is logged and swallowed
                            // so the result stays false.
                            if (nokTables != null)
                            {
                                ILineItemService _lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                                LineItemTable lineItemTable = _lineItemService.GetTable(lineItemDataTable.TableId);
                                string tableName = lineItemTable.DisplayName;
                                nokTables.Add(tableName);
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }

                        return false;
                    }
                }

                // Reached only after every checked table passed; the static
                // DocumentContainer.BookingTableToUse is then set to Both, which affects later
                // readers of that value.
                if (korFound)
                {
                    DocumentContainer.BookingTableToUse = BookingTableToUse.Both;
                }

                // Returns false when no table matched the filter, even though nothing failed: a
                // filter of ["X"] with no table named X yields false.
                return tableNamesFound;
            }
            else
            {
                WriteLog(BookingConditions.Constants.Positionstabelle_nicht_vorhanden, null, Category.Error, ResolveActionCategory.TU, ResolveAction.TU_kein_Wert_erkannt);
            }

            return false;
        }


        /// <summary>
        /// prueft, ob die uebergebene Datentabelle vollstaendig ist.
        /// Die Pruefung ist mit Hilfe einer Referenzspalte zu machen
        /// </summary>
        /// <param name="documentContainer">Ergebnis-Container des Dokumentes</param>
        /// <param name="internalFieldName">Interner Feldname, welches die Referenz-Werte fuer die Positionsdatentabelle enthaelt</param>
        /// <param name="internalNameOfTable">Interner Tabellenname</param>
        /// <param name="internalResult">Kundenspezifische Einstellungen</param>
        /// <returns>
        /// True, wenn die Datentabelle anhand einer Referenzspalte prüfen -> vollständig ist.
        /// Ansonsten False
        /// </returns>
        protected bool CheckTable(DocumentContainer documentContainer, string internalFieldName, string internalNameOfTable, InternalCustomSettingsResult internalResult)
        {
            // The field is resolved by internal name; its Name and DisplayName are used below for
            // the column lookup and the log text.
            IFieldService _fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = _fieldService.GetFieldByInternalName(internalFieldName);

            if (field == null)
            {
                // An undefined field is reported as a customer configuration issue (KU) before any
                // table work is done.
                this.WriteLog(BookingConditions.Constants.Feld_fuer_p0_nichtdefiniert, new[] { internalFieldName }, Category.Error, ResolveActionCategory.KU, ResolveAction.KU_Feld_Doktyp);
                return false;
            }

            // Positions Datentabelle holen
            ILineItemService _lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();

            // The table definition is looked up among all defined tables because IsDataRow and
            // DisplayName need it, not only the recognized data.
            List<LineItemTable> tables = _lineItemService.GetTables();
            LineItemTable lineItemTable = tables.FirstOrDefault(c => c.InternalName == internalNameOfTable);

            if (lineItemTable == null)
            {
                this.WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, null, Category.Error, ResolveActionCategory.KU, ResolveAction.KU_Feld_Doktyp);
                return false;
            }

            // The recognized data for the same internal name comes from the container; a
            // definition without recognized data fails here.
            LineItemDataTable lineItemDataTable = documentContainer.GetTableByInternalName(internalNameOfTable);

            if (lineItemDataTable == null)
            {
                this.WriteLog(TranslationKeys.Tabelle_nicht_gesetzt, null, Category.Error, ResolveActionCategory.KU, DocumentIssueConstants.KU_ResolveAction_2);
                return false;
            }

            // An empty table fails before the sum check, which would otherwise report its own
            // empty-table error.
            if (lineItemDataTable.Rows.Count == 0)
            {
                this.WriteLog(TranslationKeys.Tabelle_darf_nicht_leer_sein, null, Category.Error, ResolveActionCategory.EU, ResolveAction.TU_BUT_Absender_Tabellentraining_pruefen);
                return false;
            }

            // The sum comparison runs first; if it fails, the per-row field check is never
            // reached.
            bool result = IsLineItemTableCompleteByReference(documentContainer, internalResult, lineItemDataTable);
            if (!result)
                return false;

            // The column is indexed by the field's Name, not its InternalName, so both names must
            // agree with the recognized table's column naming.
            LineItemDataColumn lineItemDataColumn = lineItemDataTable.Columns[field.Name];
            if (lineItemDataColumn == null)
            {
                string documentIssueClass = DocumentIssueMapper.GetDocumentIssueClass(field.InternalName);
                this.WriteLog(BookingConditions.Constants.Spalte_p0_nicht_in_Tabelle_p1, new[] { field.InternalName, lineItemDataTable.InternalName }, Category.Error, documentIssueClass, ResolveAction.SKKTKOPR_NotInBookingTable);
                return false;
            }

            foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
            {
                // Rows that the table definition does not treat as data rows are skipped and need
                // no value.
                if (!lineItemDataRow.IsDataRow(lineItemTable))
                {
                    continue;
                }

                LineItemDataCell lineItemDataCell = lineItemDataRow[field.Name];
                // A missing cell and a cell without an internal value both fail; the row is
                // reported 1-based, so Index 0 is logged as "1".
                if (lineItemDataCell == null || lineItemDataCell.InternalValue == null)
                {
                    string rowIndex = (lineItemDataRow.Index + 1).ToString();
                    string documentIssueClass = DocumentIssueMapper.GetDocumentIssueClass(field.InternalName);
                    this.WriteLog(BookingConditions.Constants.Zeile_p0_Tabelle_p1_Feld_p2_nicht_vorhanden, new[] { rowIndex, lineItemTable.DisplayName, field.DisplayName }, Category.Error, documentIssueClass, ResolveAction.SKKTKOPR_NotInBookingTable);
                    return false;
                }
            }

            // Success is logged only when the sum matched and every data row carried a value.
            this.WriteLog(TranslationKeys.Tabelle_p0_vollstaendig_mit_p1_befüllt, new[] { lineItemTable.DisplayName, field.DisplayName }, Category.Success);
            return true;
        }

        /// <summary>
        /// prueft, ob die Datentabelle anhand der Referenzspalte vollstaendig sind.
        /// </summary>
        /// <param name="container">Ergebnis-Container des Dokumentes</param>
        /// <param name="internalResult"> Kundenspezifische Einstellungen</param>
        /// <param name="lineItemDataTable"> zu pruefende Datentabelle</param>
        /// <param name="skipIgnoredStatisticTables"></param>
        /// <returns>         
        /// <para> -> true : der Datentabelle sind vollstaendig. </para>
        /// <para> -> false: der Datentabelle sind nicht vollstaendig. </para>
        /// </returns>
        protected bool IsLineItemTableCompleteByReference(Workflow.Core.DocumentContainer container, InternalCustomSettingsResult internalResult, LineItemDataTable lineItemDataTable, bool skipIgnoredStatisticTables = false)
        {
            // A null table is reported the same way as an empty table list in
            // AreLineItemTablesCompleteByReference.
            if (lineItemDataTable == null)
            {
                WriteLog(BookingConditions.Constants.Positionstabelle_nicht_vorhanden, null, Category.Error, ResolveActionCategory.TU, ResolveAction.TU_kein_Wert_erkannt);
                return false;
            }

            // Supplier and doctype ids select the statistic configuration for this table; the
            // result is used below without a null check.
            int? supplierId = CustomSettingConditionBase.GetSupplierId(container);
            int? documentTypId = (int?)GetDoctypeId(container);

            ITablesStatisticConfigurationService statisticConfigurationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
            var tablesStatisticConfiguration = statisticConfigurationService.GetOrCreateTablesStatisticConfiguration(lineItemDataTable.TableId, supplierId, documentTypId);

            // The ignore flag is honoured only when the caller asks for it, and then the table
            // counts as complete without any row or sum check.
            if (skipIgnoredStatisticTables)
            {
                if (tablesStatisticConfiguration.IgnoreForStatistic)
                {
                    WriteLog(TranslationKeys.Positionsdatentabelle_nicht_ausgewertet, Category.Debug);
                    return true;
                }
            }

            // With the ignore flag not in effect, a table without rows always fails.
            if (lineItemDataTable.Rows.Count == 0)
            {
                WriteLog(BookingConditions.Constants.Positionsdatentabelle_keine_Zeilen, Category.Error);
                return false;
            }

            // Unless IgnoreRecognitionSource is set, a table whose recognition source is not
            // counted for statistics fails with the source named in the message.
            if (!IgnoreRecognitionSource)
            {
                if (
                    !new CountRecognizedValueForStatistic().RecognizedForStatistic(lineItemDataTable.RecognitionSource))
                {
                    string message = string.Format(BookingConditions.Constants.Positionstabelle_falsche_Quelle, lineItemDataTable.RecognitionSource);
                    WriteLog(message, Category.Error);
                    return false;
                }
            }

            ILineItemService _lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            LineItemTable table = _lineItemService.GetTable(lineItemDataTable.TableId);

            // Values set on HeaderSumField and TableColumnField take priority; the configured
            // reference ids are consulted only for a field that is still null.
            Field headerSumField = HeaderSumField;
            Field tableColumnSumField = TableColumnField;

            if (tableColumnSumField == null || headerSumField == null)
            {
                IFieldService _fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                if (tableColumnSumField == null)
                {
                    int refSumColId = tablesStatisticConfiguration.ReferenceSumColumnId;
                    // An id of zero or less means no reference column is configured for this
                    // table, which fails the check.
                    if (refSumColId <= 0)
                    {
                        WriteLog(TranslationKeys.Tabelle_p0_keineReferenzspalte, new[] { table.InternalName }, Category.Error);
                        return false;
                    }
                    // GetField may still yield null, which the checks after this block catch.
                    tableColumnSumField = _fieldService.GetField(refSumColId);
                }
                if (headerSumField == null)
                {
                    int refSumFieldId = tablesStatisticConfiguration.ReferenceSumFieldId;
                    // Same rule as the column: a non-positive id means no reference header field
                    // is configured.
                    if (refSumFieldId <= 0)
                    {
                        WriteLog(TranslationKeys.Tabelle_p0_keinReferenzfeld, new[] { table.InternalName }, Category.Error);
                        return false;
                    }
                    headerSumField = _fieldService.GetField(refSumFieldId);
                }
            }
            // Repeated after the lookup because a configured id may not resolve to a field.
            if (tableColumnSumField == null)
            {
                WriteLog(TranslationKeys.Tabelle_p0_keineReferenzspalte, new[] { table.InternalName }, Category.Error);
                return false;
            }
            if (headerSumField == null)
            {
                WriteLog(TranslationKeys.Tabelle_p0_keinReferenzfeld, new[] { table.InternalName }, Category.Error);
                return false;
            }

            // The sum of the reference column must match the header field within tolerance;
            // IsTableSumEqual logs the detailed amounts itself.
            if (!IsTableSumEqual(lineItemDataTable, tableColumnSumField, headerSumField))
            {
                WriteLog(TranslationKeys.Tabelle_p0_Differenz_p1p2, new[] { table.InternalName, tableColumnSumField.InternalName, headerSumField.InternalName }, Category.Error);
                return false;
            }

            WriteLog(BookingConditions.Constants.Positionstabelle_ist_vollstaendig, Category.Success);
            return true;
        }

        /// <summary>
        /// Prueft, ob die Summe der Datentabelle gleich der Summe des Dokumentfeldes ist.
        /// </summary>
        /// <param name="internalNameOfFieldRef">interner Name des Dokumentfeldes, welches die zu pruefende Summe enthaelt</param>
        /// <param name="internalNameOfTableField">interner Name der Spalte, über die die Summe gebildet werden soll </param>
        /// <returns>
        /// <para> true => Die Summen sind gleich. </para>
        /// <para> false => Die Summen sind nicht gleich. </para>
        /// </returns>
        protected bool IsTableSumEqual(LineItemDataTable table, string internalNameOfFieldRef, string internalNameOfTableField)
        {
            // The first name is resolved as the header sum field and the second as the table
            // column, then passed to the Field overload in the order (table, column, header).
            try
            {
                IFieldService _fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var field = _fieldService.GetFieldByInternalName(internalNameOfFieldRef);

                if (field == null)
                    return false;

                var fieldRef = _fieldService.GetFieldByInternalName(internalNameOfTableField);

                if (fieldRef == null)
                    return false;

                bool result = IsTableSumEqual(table, fieldRef, field);

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including from service resolution, is logged as text and leads to
                // false.
                WriteLog(ex.ToString(), Category.Error);
            }

            return false;
        }

        /// <summary>
        /// Reads the recognized header value by the field's internal name; a missing result or a
        /// value that is not a decimal gives null.
        /// </summary>
        private decimal? GetSumFieldValue(Field headerField)
        {
            var fieldResult = GetResultByInternalName(headerField.InternalName);
            if (fieldResult == null)
                return null;

            var sumField = fieldResult.InternalValue as decimal?;

            return sumField;
        }

        /// <summary>
        /// When set, overrides the configured reference header field in
        /// IsLineItemTableCompleteByReference.
        /// </summary>
        public Field HeaderSumField { get; set; }
        /// <summary>
        /// When set, overrides the configured reference column in
        /// IsLineItemTableCompleteByReference.
        /// </summary>
        public Field TableColumnField { get; set; }
        /// <summary>
        /// When true, GetLineItemDataTable accepts the chosen table only if its recognition source
        /// is learning, safe or validation.
        /// </summary>
        public bool OnlySave { get; set; }

        /// <summary>
        /// Ermittelt anhand des Erkennungsergebnisses die zu verwendende Buchungstabelle. Wird im InternalCustomSetting keine Buchungstabelle uebergeben, wird die Default Buchungstabelle (vom KU Doktyp) benutzt.
        /// Entscheidet der User vorher welche Tabellen genommen werden soll reicht es wenn eine von diesen eingehalten wird.
        /// The UI decides for the used table.
        /// </summary>
        /// <param name="container">Dokument-Container</param>
        /// <param name="internalResult">CustomSettings Objekt</param>
        /// <param name="tables">Erkannte Positionsdatentabelle </param>
        /// <returns>true wenn eine Tabelle ermittelt werden konnte</returns>
        protected bool GetLineItemDataTables(Workflow.Core.DocumentContainer container, InternalCustomSettingsResult internalResult, out List<valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable> tables)
        {
            // Always initialized, so callers get a list even on failure; it may already hold
            // tables found before a failure.
            tables = new List<valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable>();

            var tableIds = GetTableIdsFromCustomSettingResult(internalResult);

            // Table ids selected in the custom settings must all be found; any one missing fails
            // the whole selection.
            if (tableIds.Any())
            { // Hat der Benutzer etwas selektiert, so *muss* die Tabelle gefunden werden. Sonst Error.
                foreach (int tableId in tableIds)
                {
                    // Several recognized tables can share an id; the one with the most rows is
                    // taken.
                    var item = container.LineItemData.Values.Where(x => x.TableId == tableId).OrderByDescending(x => x.Rows.Count).FirstOrDefault();
                    if (item != null)
                    {
                        tables.Add(item);
                        continue;
                    }

                    // The first id without a recognized table ends the method with false, leaving
                    // the earlier matches in tables.
                    WriteLog(TranslationKeys.Posdatentabelle_p0_nichterkannt, new[] { tableId.ToString() }, Category.Error);
                    return false;
                }

                return true;
            }
            else
            {
                LineItemDataTable lineItemDataTable;
                // Without a selection, the table is chosen from the doctype by
                // GetLineItemDataTable.
                bool tableFound = GetLineItemDataTable(container, out lineItemDataTable);
                // The table is added whenever one was chosen, so in OnlySave mode a rejected table
                // can be in the list while false is returned.
                if (lineItemDataTable != null)
                    tables.Add(lineItemDataTable);
                return tableFound;
            }
        }

        private static List<int> GetTableIdsFromCustomSettingResult(InternalCustomSettingsResult internalResult)
        {
            // Only positive table ids count, and duplicates from several condition results are
            // merged.
            var result = internalResult.ConditionResults.Where(conditionResult => conditionResult.TableId > 0).Select(conditionResult => conditionResult.TableId).Distinct().ToList();
            return result;
        }

        /// <summary>
        /// ermittelt die zu nutzende Positionsdatentabelle
        ///  1. wird die Tabelle des Dokumenttyps verwendet, wenn genau eine aktive Tabelle definiert ist
        ///  2. ansonsten wird die Tabelle "Rechnungspositionen" verwendet
        /// </summary>
        /// <param name="container">Container mit Erkennungsergebnis</param>
        /// <param name="lineItemDataTable">   PositionsDatenTabelle </param>
        /// <returns>
        ///  True, wenn die Tabelle ermittelt werden kann.
        ///  Ansonsten False.
        /// </returns>
        protected bool GetLineItemDataTable(DocumentContainer container, out LineItemDataTable lineItemDataTable)
        {
            LineItemTable table;

            ILineItemService _lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            List<LineItemTable> tables = _lineItemService.GetTables();

            IDoctypeService _doctypeService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            // A doctype id of zero or less means no doctype was recognized; the method logs that
            // and fails without choosing a table.
            var docTypeId = container.GetDoctypeId();
            if (docTypeId <= 0)
            {
                lineItemDataTable = null;
                string message = TranslationKeys.Kein_Erkennungsergebnis_fuer_p0;
                CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttached(string.Format(message, "Doctype"));
                WriteLog(message, new[] { "Doctype" }, Category.Error);
                return false;
            }

            var doctype = _doctypeService.GetDoctype(docTypeId);
            table = null;
            // The doctype's own table is used only when exactly one is active; none or several
            // fall through to the invoice table.
            if (doctype.ActiveTableIds.Count == 1)
            {
                int tableId = doctype.ActiveTableIds.FirstOrDefault();
                // If the single active id is not among the defined tables, table stays null and
                // the invoice fallback applies.
                table = tables.FirstOrDefault(c => c.Id.Equals(tableId));
            }

            if (table == null)
            {
                // Zuerst auf Rechnungspositionen prüfen
                table = tables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
            }

            // Fails only when neither the doctype table nor "Invoice Line Items" is defined.
            if (table == null)
            {
                lineItemDataTable = null;
                WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_definiert, Category.Error);
                return false;
            }

            // Candidates are ordered by recognition source priority index ascending, then by row
            // count descending; a tie on priority prefers, for example, 12 rows over 5.
            var candidates = ((DocumentContainerBase)container).LineItemData.Values.Where(x => x.TableId == table.Id).OrderBy(x => x.RecognitionSource.GetPrioIndex()).ThenByDescending(x => x.Rows.Count).ToList();

            // The loop returns during its first pass, so only the first candidate is ever
            // considered.
            foreach (var candidate in candidates)
            {
                lineItemDataTable = candidate;
                // In OnlySave mode a first candidate from any other source fails the method
                // instead of trying the next candidate.
                if (OnlySave)
                {
                    _log.Info($"Found: {lineItemDataTable.InternalName} by {lineItemDataTable.RecognitionSource} with {lineItemDataTable.Rows.Count}");
                    if (!(lineItemDataTable.RecognitionSource.IsLearning() || lineItemDataTable.RecognitionSource.IsSafe() || lineItemDataTable.RecognitionSource.IsValidation()))
                    {
                        string message = string.Format(BookingConditions.Constants.Positionstabelle_falsche_Quelle, lineItemDataTable.RecognitionSource);
                        WriteLog(message, Category.Error);
                        return false;
                    }
                }
                return true;
            }

            lineItemDataTable = null;
            // HideDocumentIssueClassInLog decides whether the log entry carries the resolve
            // category and action.
            if (HideDocumentIssueClassInLog)
            {
                WriteLog(BookingConditions.Constants.Positionstabelle_nicht_vorhanden, null, Category.Error);
            }
            else
            {
                WriteLog(BookingConditions.Constants.Positionstabelle_nicht_vorhanden, null, Category.Error, ResolveActionCategory.TU, ResolveAction.TU_kein_Wert_erkannt);
            }
            return false;
        }

        /// <summary>
        /// Prueft, ob die Summe der Datentabelle gleich der uebergebenen Summe ist.
        /// </summary>
        /// <param name="headerField"> Dokumentfeld, welches die zu pruefende Summe enthaelt</param>
        /// <param name="tableField"> zu pruefende Feld, über dass die Summe in der TabellenSpalte gebildet wird</param>
        /// <returns>
        /// <para> true => Die Summen sind gleich. </para>
        /// <para> false => Die Summen sind nicht gleich. </para>
        /// </returns>
        protected bool IsTableSumEqual(LineItemDataTable table, Field tableField, Field headerField)
        {
            try
            {
                // Summe des Sum-Feldes holen
                decimal? headerFieldSum = GetSumFieldValue(headerField);
                // A header field without a decimal value cannot be compared, so the check fails,
                // logged only at debug level.
                if (headerFieldSum == null)
                {
                    //Feld vorhanden aber Wert ist nicht gesetzt
                    WriteLog(TranslationKeys.Feld_p0_leer, new[] { headerField.InternalName }, Category.Debug);
                    return false;
                }

                // Summe der Zeilen holen
                var helper = new BookingConditionHelper();
                // The column is summed by the field's Name through BookingConditionHelper.
                decimal tableSum = helper.GetColumnSum(table, tableField.Name);
                // A zero table sum passes only when the header is also zero: header 100 with table
                // sum 0 fails here, while header 0 with sum 0 goes on to the tolerance check.
                if (tableSum == default(decimal) && headerFieldSum != default(decimal))
                {
                    WriteLog(TranslationKeys.Summe_Tabelle_p0, new[] { tableSum.ToStringByDefaultFormat() }, Category.Debug);
                    return false;
                }

                WriteLog(TranslationKeys.Summe_Tabelle_p0, new[] { tableSum.ToStringByDefaultFormat() }, Category.Debug);

                // Summen auf den Betrag absolut setzen
                headerFieldSum = Math.Abs(headerFieldSum.Value);
                tableSum = Math.Abs(tableSum);

                // Toleranz holen und pruefen
                decimal tolerance = this.GetToleranceForLineItems();
                // The tolerance comes from GetToleranceForLineItems, and IsSimilar decides the
                // match with it.
                bool result = tableSum.IsSimilar(headerFieldSum.Value, tolerance);

                if (!result)
                {
                    // Only the header amount has commas replaced by dots; the table sum is
                    // formatted as is.
                    string[] parameters = { headerFieldSum.Value.ToStringByDefaultFormat().Replace(',', '.'), headerField.InternalName, tableSum.ToStringByDefaultFormat(), tableField.InternalName };

                    if (HideDocumentIssueClassInLog)
                    {
                        WriteLog(BookingConditions.Constants.Betraege_p0p1_aus_Tabellen_p2p3_passen_nicht, parameters, Category.Error);
                    }
                    else
                    {
                        WriteLog(BookingConditions.Constants.Betraege_p0p1_aus_Tabellen_p2p3_passen_nicht, parameters, Category.Error, ResolveActionCategory.EU, ResolveAction.BUT_GrossSums_Toleranz_Training);
                    }
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception during the comparison is logged as text and the check fails.
                WriteLog(ex.ToString(), Category.Error);
            }

            return false;
        }
    }
}
