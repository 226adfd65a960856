/*
 * Builds an ERP booking table for a recognized document by looking up job-position records in a
 * database-backed value list and spreading the document's amounts across them. Process drives the
 * flow. It collects identifiers such as container ids, order numbers and avis numbers from header
 * fields and line-item tables, and runs a cascade of searches in GetPossibleResults. CreateRows
 * then filters the found records by sender, dummy status and service-date range. After that the
 * net and gross totals are split over the rows by percentage factor, a difference row is added
 * when the sums still miss the totals, and everything is marked as ERP-sourced. The profile passed
 * to Process is kept in a field that the sender and tolerance checks read later, so Process must
 * run before those helpers.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.ERP;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Validation.Core;
using valreza.Validation.Core.Validations;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace valreza.ZendeNix
{
    /// <summary>
    /// Implements both the reference-table creation and the recognition-module interfaces; all
    /// per-document work starts in Process, while GetJobPositionDataByValidationInputRow resolves
    /// single validation rows on its own.
    /// </summary>
    [Programmability(@"Projekt spezifisches ReferenceSystemTableCreation für Nordlicht Handel", 999999)]
    public class ZendeNixReferenceSystemTableCreation : IReferenceSystemTableCreation, IRecognitionModule
    {
        /// <summary>
        /// Shared by all instances; it receives the exceptions the methods catch, so a failing step
        /// is logged instead of escaping to the caller.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ZendeNixReferenceSystemTableCreation));

        /// <summary>
        /// Profile of the document being processed, overwritten by each Process call; CreateRows
        /// reads it for the date tolerance and IsSenderEqual for the sender-group check.
        /// </summary>
        private valreza.Learning.Domain.Entities.Profiles.Profile _profile;

        public void Process(RecognitionDocument document, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            // Both arguments are required, and the profile is stored before any work so the later
            // helpers see it.
            if (document == null) throw new ArgumentNullException(nameof(document));
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
            // Services come from the IoC kernel; the log service is fetched outside the try block
            // because the finally clause writes the end marker with it, also after the early
            // returns.
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            logService.WriteLog(document, "Start ZendeNixReferenceSystemTableCreation");
            try
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                List<valreza.Learning.Domain.Entities.Recognition.Field> fieldsByInternalName = profileService.GetRelevantFieldsForProfile(profile);
                List<valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable> relevantTables = profileService.GetRelevantTablesForProfile(profile, false);
                // Only the table with internal name CommoditiesManagementDelivered is filled; a
                // profile without it ends processing with a warning.
                valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable lineItemTable = relevantTables.FirstOrDefault(x => x.InternalName == "CommoditiesManagementDelivered");
                if (lineItemTable == null)
                {
                    logService.WriteLog(document, "ERP Tabelle nicht auf Profil vorhanden", "Warning");
                    return;
                }

                // Value-list searches are restricted to the document's own client.
                List<int> clientIds = new List<int> { document.ClientId };
                ResultsAdapter resultsAdapter = new ResultsAdapter(document);
                // AmountContainer supplies the header totals and per-rate amounts used when
                // splitting; the service dates stay null when the fields hold no DateTime, which
                // turns off the date filter in CreateRows.
                AmountContainer amountContainer = new AmountContainer(resultsAdapter);
                DateTime? serviceDateStart = resultsAdapter.ServiceDate.InternalValue as DateTime?;
                DateTime? serviceDateEnd = resultsAdapter.ServiceDateEnd.InternalValue as DateTime?;
                bool usePossibleResult = false;
                // The recognized tables are the source of avis, container and order values, so
                // without them nothing can be searched.
                List<LineItemDataTable> dataTables = document.GetFinalTables();
                if (!dataTables.Any())
                {
                    logService.WriteLog(document, "Keine Tabellen erkannt", "Warning");
                    return;
                }

                // GetPossibleResults may clear this table's rows before new ones are written.
                LineItemDataTable erpDataTable = ERPServiceBase.GetOrCreateTable(document, lineItemTable);
                IFieldService fieldServiceLocal = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                valreza.Learning.Domain.Entities.Recognition.Field jobPositionDataField = fieldServiceLocal.GetFieldByInternalName("JobPositionData");
                if (jobPositionDataField == null)
                {
                    logService.WriteLog(document, "Feld für Auftragspositionen nicht vorhanden", "Warning");
                    return;
                }

                IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                // The first value list of JobPositionData is the database all job-position
                // searches run against; when it is missing the exception below is caught by the
                // outer catch, which ends processing.
                valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList = jobPositionDataField.ValueLists.FirstOrDefault();
                if (valueList == null) throw new System.OperationCanceledException("Field JobPositionData has no ValueList");

                string senderFromDocument = resultsAdapter.SenderNumber?.Text;
                // Strips the address-type letters K, D, M and F so the sender can be compared to
                // the SupplierRefId column in the searches; the untrimmed value still goes to
                // CreateRows, where IsSenderEqual trims both sides itself.
                string senderFromDocumentInternOnly = OrganizationvalreZaAddressType.TrimSenderAdressType(senderFromDocument, "K", "D", "M", "F");
                var possibleResults = GetPossibleResults(document, dataTables, erpDataTable, logService, valueListService, valueList, clientIds, resultsAdapter, senderFromDocumentInternOnly);
                // Each possible result is one group of search hits; CreateRows gets the number of
                // groups because that count decides whether out-of-range dates may be skipped.
                foreach (PossibleResult possibleResult in possibleResults)
                {
                    string msg = $"Found {possibleResult.Values.Count} Entries {possibleResult.Comment}";
                    DebugCTTools.WriteLine4Debug(msg);
                    logService.WriteLog(document, msg);
                    List<JobPositionAdapterForValueRow> possibleValues = possibleResult.Values;
                    CreateRows(document, possibleValues, senderFromDocument, logService, serviceDateStart, serviceDateEnd, erpDataTable, possibleResults.Count);
                }

                // When every candidate was filtered out, splitting and the difference row are
                // skipped.
                if (erpDataTable.Rows.Count <= 0)
                {
                    logService.WriteLog(document, "Keine passenden ERP-Daten für dieses Dokument gefunden.", "Warning");
                    return;
                }

                // Besides the single rate, this fills missing TaxRate1 to TaxRate3 on the amount
                // container from the profile, which the per-rate split relies on when no single
                // rate fits.
                decimal? taxRate = GetGlobalTaxRateForDocument(document, profile, amountContainer, logService);
                LineItemDataColumn totalPriceNetColumn = erpDataTable.GetColumnByInternalNameOrName("TotalPrice");
                LineItemDataColumn taxRateColumn = erpDataTable.GetColumnByInternalNameOrName("TaxRate");
                LineItemDataColumn totalPriceGrossColumn = erpDataTable.GetColumnByInternalNameOrName("TotalPriceGross");
                LineItemDataColumn debitAndCreditSignColumn = erpDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");

                // Order matters: rows get their amounts first, the difference row is computed from
                // those sums, and the ERP source mark comes last so it also covers split copies
                // and the difference row.
                SplitRowsByFactor(document, erpDataTable, logService, taxRate, totalPriceNetColumn, amountContainer, totalPriceGrossColumn, taxRateColumn);
                CreateDifferenceRow(erpDataTable, totalPriceNetColumn, totalPriceGrossColumn, amountContainer, taxRate);
                UpdateRecognitionSource(erpDataTable);

                usePossibleResult = erpDataTable.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                // Any failure, including the missing value list, is logged and swallowed; rows
                // already written to the ERP table remain.
                _log.Error(ex);
            }
            finally
            {
                logService.WriteLog(document, "End ZendeNixReferenceSystemTableCreation");
            }
        }

        /// <summary>
        /// Sets the DataSourceToExport result to the entry keyed by the name of
        /// BookingTableToUse.ERPGrouped, looked up in the first value list of that field; First
        /// throws when the field has no value list ids.
        /// </summary>
        private static void SetBookingTableToUse(RecognitionDocument document, IValueListService valueListService)
        {
            RecognitionResult recognitionResult = document.GetFinalResultByInternalName("DataSourceToExport");
            string bookingTableType = BookingTableToUse.ERPGrouped.ToString() ?? "";
            valreza.Learning.Domain.Entities.Recognition.Field field = IoC_Kernel.Kernel.Instance.Get<IFieldService>()
                .GetFieldByInternalName("DataSourceToExport");
            IDatabaseSearchCache dbSearchCache = valueListService.CreateDatabaseSearchCache(field.ValueListIds.First(), false);
            ValueRow valueRow = dbSearchCache.GetEntryByKey(bookingTableType);
            recognitionResult.Set(valueRow);
        }

        /// <summary>
        /// Gives each ERP row its share of the document totals using the percentage in its
        /// UserDefined1 cell. With one global tax rate, a row gets that share of NetTotal and
        /// GrossTotal. Without one, it gets that share of each non-zero per-rate amount, with extra
        /// copies for the second and third rates. Example: factors 60 and 40 with NetTotal 1000
        /// give net 600 and 400, while the remainder goes 100, 40, 0.
        /// </summary>
        private void SplitRowsByFactor(RecognitionDocument document, LineItemDataTable erpDataTable, ILogService logService, decimal? taxRate, LineItemDataColumn totalPriceNetColumn, AmountContainer amountContainer, LineItemDataColumn totalPriceGrossColumn, LineItemDataColumn taxRateColumn)
        {
            // Remaining percentage; each row's factor is subtracted, and the leftover is checked
            // after the loop.
            decimal sum0f1of1000 = 100.0m;
            // Snapshot of the rows, because copies are appended to the table inside the loop;
            // those copies are therefore not split a second time.
            LineItemDataRow[] erpDataRows = erpDataTable.Rows.ToArray();

            foreach (LineItemDataRow erpDataRow in erpDataRows)
            {
                try
                {
                    LineItemDataRow row = erpDataRow;
                    LineItemDataCell cell = row.GetCellByInternalName("UserDefined1");
                    CultureInfo cultureDe = new CultureInfo("de-DE");
                    // Factors are parsed as German numbers, so 33,5 reads as 33.5; a missing or
                    // unreadable factor counts as 100 percent.
                    bool parsed = decimal.TryParse(cell?.InternalValue?.ToString() ?? "", NumberStyles.Any, cultureDe, out decimal value0f1of1000);
                    if (!parsed)
                    {
                        if (cell != null)
                        {
                            logService.WriteLog(document, $"Can not parse: {cell.InternalValue} as factor -> Use 100%", "Error");
                        }
                        else
                        {
                            logService.WriteLog(document, $"Row {row} has no factor -> Use 100%", "Debug");
                        }
                        value0f1of1000 = 100;
                    }
                    sum0f1of1000 -= value0f1of1000;
                    // Turns the percentage into a multiplier, for example 25 becomes 0.25.
                    value0f1of1000 = value0f1of1000 / 100;
                    if (taxRate != null)
                    {
                        LineItemDataCell netCell = row.GetOrCreateCell(totalPriceNetColumn.ColumnName);
                        netCell.Set(amountContainer.NetTotal * value0f1of1000);
                        LineItemDataCell grossTotalCell = row.GetOrCreateCell(totalPriceGrossColumn.ColumnName);
                        grossTotalCell.Set(amountContainer.GrossTotal * value0f1of1000);
                        LineItemDataCell taxCell = row.GetOrCreateCell(taxRateColumn.ColumnName);
                        taxCell.Set(taxRate);
                    }
                    else
                    {
                        // Records whether the current row already holds one rate's amounts; if it
                        // does, the next rate is written to a copy appended to the table.
                        bool added = false;
                        if (amountContainer.Net1.GetValueOrDefault() != 0)
                        {
                            // TaxRate1 to TaxRate3 were filled from the profile where the document
                            // had none; a rate that is still null makes Value throw, and the catch
                            // below logs it and moves on to the next row.
                            SetValues(row, value0f1of1000, totalPriceNetColumn, totalPriceGrossColumn, taxRateColumn, amountContainer.Net1.Value, amountContainer.Vat1, amountContainer.TaxRate1.Value);
                            added = true;
                        }
                        if (amountContainer.Net2.GetValueOrDefault() != 0)
                        {
                            if (added)
                            {
                                // The copy is taken from the row just filled, and SetValues then
                                // overwrites its net, gross and tax cells with the next rate's
                                // share.
                                row = row.Copy(true);
                                erpDataTable.Add(row);
                            }
                            SetValues(row, value0f1of1000, totalPriceNetColumn, totalPriceGrossColumn, taxRateColumn, amountContainer.Net2.Value, amountContainer.Vat2, amountContainer.TaxRate2.Value);
                            added = true;
                        }
                        if (amountContainer.Net3.GetValueOrDefault() != 0)
                        {
                            if (added)
                            {
                                row = row.Copy(true);
                                erpDataTable.Add(row);
                            }
                            SetValues(row, value0f1of1000, totalPriceNetColumn, totalPriceGrossColumn, taxRateColumn, amountContainer.Net3.Value, amountContainer.Vat3, amountContainer.TaxRate3.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing row is logged and skipped, and the remaining rows are still split.
                    _log.Error(ex);
                }
            }
            // Only a positive remainder above 0.1 is logged; factors adding up to exactly 100, or
            // to more than 100, produce no message.
            if (sum0f1of1000 > 0.1m)
            {
                logService.WriteLog(document, $"Rest für Faktor ist nicht 0 sondern: {sum0f1of1000}.", "Error");
            }
        }

        /// <summary>
        /// Writes one ERP row per record that passes three filters: matching sender, no dummy cost
        /// carrier unless the whole group consists of them, and a loading date within the service
        /// period. It also replaces the document's JobPositionData value rows with the accepted
        /// records. Process calls this once per group and each call clears that list first, so only
        /// the last group's records stay there, while the ERP table collects rows from all groups.
        /// </summary>
        private void CreateRows(RecognitionDocument document, List<JobPositionAdapterForValueRow> valueRows, string senderFromDocument, ILogService logService, DateTime? serviceDateStart, DateTime? serviceDateEnd, LineItemDataTable erpDataTable, int totalPossibleTables)
        {
            if (valueRows.Any())
            {
                // When every record is a dummy, dummies are kept, so a group made only of dummy
                // cost carriers still yields rows.
                bool isDummyTable = valueRows.All(x => x.IsDummyKostentraeger);
                // Days of tolerance around the service period, taken from the profile setting and
                // defaulting to 10.
                int toleranceInDays = _profile.GetCustomSettingValue("ZENDENIX_REFERENCE_TABLE_CREATION_TOLERANCE_IN_DAYS", 10);
                bool noResults = true;

                // Counts the records not yet visited; it is decremented before the checks, so it
                // is 0 for the last record.
                int remaining = valueRows.Count;
                document.ValueRowsByInternalNameOfField.Clear("JobPositionData");
                foreach (JobPositionAdapterForValueRow jobPositionAdapter in valueRows)
                {
                    remaining--;
                    try
                    {
                        string senderNumber1FromReference = jobPositionAdapter.SenderNumber;
                        bool isSenderEqual = IsSenderEqual(senderFromDocument, senderNumber1FromReference, document.ClientId);
                        if (!isSenderEqual)
                        {
                            logService.WriteLog(document, @"Datensatz passt nicht zu dem Absender (Ref:" + senderNumber1FromReference + " vs Doc:" + senderFromDocument + "): " + jobPositionAdapter.FullRowText, "Warning");
                            continue;
                        }
                        if (!isDummyTable)
                        {
                            if (jobPositionAdapter.IsDummyKostentraeger)
                            {
                                logService.WriteLog(document, "Datensatz ist ein Dummy Kostenträger: " + jobPositionAdapter.FullRowText, "Warning");
                                continue;
                            }
                        }
                        bool isInRange = IsInServiceDateRange(serviceDateStart, serviceDateEnd, jobPositionAdapter.ValueRow, toleranceInDays);
                        // The date filter is skipped for the last record of a group and whenever
                        // there is only one group. Example: with two groups of three records, the
                        // first two (remaining 2 and 1) can be dropped for their dates, while the
                        // third (remaining 0) is kept even if out of range.
                        if (!isInRange && (remaining > 0 && totalPossibleTables > 1))
                        {
                            logService.WriteLog(document, "Datensatz passt nicht in den Leistungszeitraum des Dokuments: " + jobPositionAdapter.FullRowText, "Warning");
                            continue;
                        }
                        LineItemDataRow rowERP = erpDataTable.CreateNewRow();
                        // Copies the value-row columns into the new ERP row for the document's
                        // client.
                        ERPServiceBase.WriteValueRowValuesToLineItemDataRow(erpDataTable, jobPositionAdapter.ValueRow, rowERP, document.ClientId, true);
                        
                        document.ValueRowsByInternalNameOfField.Add("JobPositionData", jobPositionAdapter.ValueRow);

                        noResults = false;
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                if (noResults)
                {
                    logService.WriteLog(document, $"Kein passenden Datensatz aus {valueRows.Count} möglichen Zeilen gefunden", "Warning");
                }
            }
        }

        /// <summary>
        /// Senders match when they are equal after removing the K, D, M and F address-type markers,
        /// or otherwise when the sender-group check puts them in the same group for the stored
        /// profile and the client.
        /// </summary>
        private bool IsSenderEqual(string senderFromDocument, string senderNumber1FromReference, int clientId)
        {
            bool equals = OrganizationvalreZaAddressType.TrimSenderAdressType(senderNumber1FromReference, "K", "D", "M", "F") == OrganizationvalreZaAddressType.TrimSenderAdressType(senderFromDocument, "K", "D", "M", "F");
            if (!equals)
            {
                equals = SenderNoEqualityCheck.CheckIfSenderIsInSameSenderGroup(senderFromDocument, senderNumber1FromReference, string.Empty, _profile, clientId);
            }
            return equals;
        }

        /// <summary>
        /// Searches the job-position value list in a cascade where each step runs only if the
        /// earlier ones found nothing: container ids with the sender, then the first usable
        /// row-matching pattern, then an order number starting with PO together with the sender.
        /// Each query returns at most 100 rows. The last step is always avis-based, so the result
        /// is grouped by avis number.
        /// </summary>
        private List<PossibleResult> GetPossibleResults(RecognitionDocument document, List<LineItemDataTable> dataTables, LineItemDataTable erpDataTable, ILogService logService, IValueListService valueListService, valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList, List<int> clientIds, ResultsAdapter resultsAdapter, string senderFromDocument)
        {
            var possibleResults = new List<PossibleResult>();
            string avisInternalName = "UserDefined2";

            // Avis numbers are read from the UserDefined2 column of every recognized table, not
            // only from the invoice line items.
            var avisNos = GetCellValues(dataTables, avisInternalName).Distinct().Where(x => !String.IsNullOrWhiteSpace(x)).ToList();
            var containerIds = GetValuesFromDocument(document, dataTables, "JobReference1").Where(x => !String.IsNullOrWhiteSpace(x)).ToList();
            var orderNumbers = GetValuesFromDocument(document, dataTables, "OrderNo").Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            var deliveryNotes = GetValuesFromDocument(document, dataTables, "DeliveryNoteNumber").Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            var mainJobNumbers = GetValuesFromDocument(document, dataTables, "MainJobNumber2").Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            // When any of these identifiers is present, existing ERP rows are discarded before
            // searching; without them the table keeps its rows.
            if (avisNos.Any() || containerIds.Any() || orderNumbers.Any() || mainJobNumbers.Any())
            {
                erpDataTable.ClearRows();
            }

            if (avisNos.Any())
            {
                string logmsg = "Found: " + string.Join(",", avisNos) + " for AvisNo";
                logService.WriteLog(document, logmsg);
            }

            if (containerIds.Any())
            {
                string logmsg = "Found: " + string.Join(",", containerIds) + " for Container";
                logService.WriteLog(document, logmsg);
            }

            var dbSearchCache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
            int limit = 100;
            bool sameSenderFound = true;
            foreach (string container in containerIds)
            {
                // One query per container id, restricted to the trimmed sender; a container
                // without hits is logged as an error and adds no group.
                var container1 = new ValueRowSearchContainer("");
                container1.LimitResultsTo = limit;
                container1.Add(new ValueRowSearch("JobReference1", "=", container));
                container1.Add(new ValueRowSearch("SupplierRefId", "=", senderFromDocument));

                var list1 = dbSearchCache.GetByValueRowSearchContainer(container1, clientIds).Select(x => x as ValueRow).ToList();
                if (list1.Count == 0)
                {
                    logService.WriteLog(document, "Keine Daten zu Absender: " + senderFromDocument + " und Container: " + container + " vorhanden", "Error");
                }
                else
                {
                    logService.WriteLog(document, $"{list1.Count} Datensätze zu Absender: {senderFromDocument} und Container: {container} vorhanden", "Info");
                }
                AddResults(document, logService, list1, possibleResults, "By Container: " + container);
            }

            if (!possibleResults.Any())
            {
                RowMatching rowMatching = new RowMatching();
                // Patterns are tried in order; each lists the fields whose document values must
                // all match the value-list columns, and every one includes the supplier reference.
                string senderAliasString = "SupplierRefId&JobReference1;SupplierRefId&MainJobNumber2;SupplierRefId&OrderNo&DeliveryNoteNumber;SupplierRefId&OrderNo;SupplierRefId&DeliveryNoteNumber";
                IGetFieldText getFieldText = new RecognitionDocumentGetFieldTextAdapter(document);
                foreach (string s in senderAliasString.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var internalNamesOfFields = s.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                    ISimpleRecognitionRowResult simpleRecognitionRowResult = null;
                    string fieldPrefixWithTrailingDot = "";
                    var container1 = rowMatching.GetValueRowSearchContainer(internalNamesOfFields, getFieldText, simpleRecognitionRowResult, fieldPrefixWithTrailingDot, true);
                    container1.LimitResultsTo = limit;
                    // The first pattern that yields query terms is used and the loop stops, even
                    // when its query finds nothing; patterns whose fields have no document values
                    // are passed over.
                    if (container1.Query.Any())
                    {
                        var list1 = dbSearchCache.GetByValueRowSearchContainer(container1, clientIds).Select(x => x as ValueRow).ToList();
                        AddResults(document, logService, list1, possibleResults, "By Matching Pattern");
                        break;
                    }
                }
            }

            if (!possibleResults.Any())
            {
                var container = new ValueRowSearchContainer("");
                container.LimitResultsTo = limit;
                // Order numbers without the PO prefix are not used in this fallback; the Take
                // repeats the 100-row limit.
                if (resultsAdapter.OrderNo != null && resultsAdapter.OrderNo.Text.StartsWith("PO"))
                {
                    container.Add(new ValueRowSearch("OrderNo", "=", resultsAdapter.OrderNo.Text));
                    container.Add(new ValueRowSearch("SupplierRefId", "=", senderFromDocument));
                    var list1 = dbSearchCache.GetByValueRowSearchContainer(container, clientIds).Select(x => x as ValueRow).Take(limit).ToList();
                    AddResults(document, logService, list1, possibleResults, "By PO-Number: " + resultsAdapter.OrderNo.Text);
                }
            }

            if (!possibleResults.Any())
            {
                foreach (string avisNo in avisNos)
                {
                    // One group per avis number, so Process and CreateRows handle each avis
                    // separately.
                    var avisRows = dbSearchCache.GetByColumnValue(avisInternalName, avisNo, clientIds).Take(limit).ToList();
                    AddResults(document, logService, avisRows, possibleResults, "By Avis: " + avisNo);
                }
            }
            else
            {
                // Replaces the document's avis numbers with those of the rows found by container,
                // pattern or PO number, then searches again by avis only, so each group holds
                // every record sharing an avis with a hit.
                avisNos.Clear();
                avisNos.AddRange(possibleResults.SelectMany(x => x.Values.Select(y => y.Avis)).Distinct());
                possibleResults.Clear();
                foreach (string avisNo in avisNos)
                {
                    var avisRows = dbSearchCache.GetByColumnValue(avisInternalName, avisNo, clientIds).Take(limit).ToList();
                    AddResults(document, logService, avisRows, possibleResults, "By Avis: " + avisNo);
                }
            }
            return possibleResults;
        }

        /// <summary>
        /// Empty hit lists are dropped, so every PossibleResult holds at least one record; the
        /// context text becomes the group's comment in the log.
        /// </summary>
        private void AddResults(RecognitionDocument document, ILogService logService, List<ValueRow> entriesByValue, List<PossibleResult> possibleResults, string context)
        {
            if (entriesByValue.Any())
            {
                LogValueRows(document, logService, entriesByValue, context);
                List<JobPositionAdapterForValueRow> values = entriesByValue.Select(x => new JobPositionAdapterForValueRow(x)).ToList();
                possibleResults.Add(new PossibleResult(context, values));
            }
        }

        /// <summary>
        /// Marks the table, every row and each row's linked cells as coming from the ERP.
        /// </summary>
        private static void UpdateRecognitionSource(LineItemDataTable erpDataTable)
        {
            RecognitionSource recognitionSource = RecognitionSource.ERP;
            foreach (LineItemDataRow lineItemDataRow in erpDataTable.Rows)
            {
                lineItemDataRow.RecognitionSource = recognitionSource;
                foreach (LineItemDataCell lineItemDataCell in lineItemDataRow.LinkedDataCells)
                {
                    lineItemDataCell.RecognitionSource = recognitionSource;
                }
            }
            erpDataTable.RecognitionSource = recognitionSource;

        }

        /// <summary>
        /// Adds a balancing row when the row sums miss the document totals by more than 0.02 in
        /// both net and gross. Example: NetTotal 1000 and GrossTotal 1190 against row sums 950 and
        /// 1130.50 give a row with net 50 and gross 59.50. If only one of the two differences
        /// exceeds the limit, no row is added. A null NetTotal or GrossTotal throws on Value and is
        /// logged.
        /// </summary>
        private static void CreateDifferenceRow(LineItemDataTable erpDataTable, LineItemDataColumn totalPriceNetColumn, LineItemDataColumn totalPriceGrossColumn, AmountContainer amountContainer, decimal? taxRate)
        {
            try
            {
                // Totals and row sums are compared with their signs, so a credit note with
                // negative amounts gets a negative difference that closes the gap.
                decimal netSumFromRows = erpDataTable.GetSumForColumn(totalPriceNetColumn.FieldId, false);
                decimal grossSumFromRows = erpDataTable.GetSumForColumn(totalPriceGrossColumn.FieldId, false);
                var netDiff = amountContainer.NetTotal.Value - netSumFromRows;
                var netDiffAbs = Math.Abs(netDiff);
                var grossDiff = amountContainer.GrossTotal.Value - grossSumFromRows;
                var grossDiffAbs = Math.Abs(grossDiff);
                decimal maxDiff = 0.02m;
                if (netDiffAbs > maxDiff && grossDiffAbs > maxDiff)
                {
                    LineItemDataRow newRow = erpDataTable.CreateNewRow();
                    newRow.GetOrCreateCell(totalPriceGrossColumn).Set(grossDiff);
                    newRow.GetOrCreateCell(totalPriceNetColumn).Set(netDiff);
                    // The tax rate cell is set only when a single global rate was determined.
                    if (taxRate != null)
                    {
                        LineItemDataColumn taxRateColumn = erpDataTable.GetColumnByInternalNameOrName("TaxRate");
                        newRow.GetOrCreateCell(taxRateColumn).Set(taxRate);
                    }
                    LineItemDataColumn columnByInternalNameOrName = erpDataTable.GetColumnByInternalNameOrName("PostingText");
                    newRow.GetOrCreateCell(columnByInternalNameOrName).Set("Differenz-Zeile / Difference-Row");

                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Writes the context, then each record's full text on its own line, at Debug level.
        /// </summary>
        private void LogValueRows(RecognitionDocument document, ILogService logService, List<ValueRow> valueRows, string context)
        {
            string msg = context + ":" + Environment.NewLine + string.Join(Environment.NewLine, valueRows.Select(x => x.FullRowText));
            logService.WriteLog(document, msg, "Debug");
        }
        /// <summary>
        /// Asks TaxRateCalculator for one rate matching the net and gross totals among the
        /// profile's rates for the client; null means no single rate fits, and a warning is logged.
        /// It also fills TaxRate1 to TaxRate3 on the amount container with the profile's rates
        /// where the document left them empty, and SplitRowsByFactor reads these later.
        /// </summary>
        static decimal? GetGlobalTaxRateForDocument(RecognitionDocument document, valreza.Learning.Domain.Entities.Profiles.Profile profile, AmountContainer amountContainer, ILogService logService)
        {
            var taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
            TaxRateContainer taxRates = taxRateService.GetTaxRateContainer(profile, document.ClientId);
            decimal? taxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(amountContainer.NetTotal, amountContainer.GrossTotal, taxRates.GetList());
            if (taxRate == null)
            {
                logService.WriteLog(document, $"Steuersatz für Brutto: {amountContainer.GrossTotal} und Netto: {amountContainer.NetTotal} kann nicht berechnet werden.", "Warning");
            }
            if (amountContainer.TaxRate1 == null)
            {
                amountContainer.TaxRate1 = taxRates.TaxRate1;
            }
            if (amountContainer.TaxRate2 == null)
            {
                amountContainer.TaxRate2 = taxRates.TaxRate2;
            }
            if (amountContainer.TaxRate3 == null)
            {
                amountContainer.TaxRate3 = taxRates.TaxRate3;
            }
            return taxRate;
        }

        /// <summary>
        /// Resolves one validation row to job-position data through row matching, using the alias
        /// from the profile setting for the container's external client, or the global one, or else
        /// the helper's default. A blank alias returns null with an empty matched-value container.
        /// Otherwise the matching's container is returned whether or not a row was found, and data
        /// is built only for a found row. The profile parameter is used, not the stored field.
        /// </summary>
        public JobPositionData GetJobPositionDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            matchedValues = new MatchedValueContainer();
            JobPositionData jobPositionData = null;

            string defaultAlias = JobNoCheckHelper.GET_ROWMATCH_JOBPOSITIONS_DEFAULT();

            // ExternalClientNumber.Value throws when the container has no external client number.
            string alias = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.ROWMATCH_JOBPOSITIONS, defaultAlias, container.ExternalClientNumber.Value);
            if (!string.IsNullOrWhiteSpace(alias))
            {
                RowMatching rowMatching = new RowMatching();
                int clientId = container.ClientId;
                IValueRow valueRow = rowMatching.GetValueRow(container, clientId, alias, "JobPositionData", profile, validationInputRow);
                if (valueRow != null)
                {
                    matchedValues = rowMatching.MatchedValueContainer;
                    var factory = IoC_Kernel.Kernel.Instance.Get<IJobDataFromValueRowFactory>();
                    jobPositionData = factory.CreateJobPositionDataFromValueRow(valueRow);
                }
                else
                {
                    matchedValues = rowMatching.MatchedValueContainer;
                }
            }
            return jobPositionData;
        }
        /// <summary>
        /// Checks the record's loading date from UserDefined3 against the service period with the
        /// given tolerance, passing it as both start and end. Returns true when the document has no
        /// service dates, the record has no loading date, or the check throws, so missing data
        /// never excludes a record.
        /// </summary>
        private bool IsInServiceDateRange(DateTime? serviceDateStart, DateTime? serviceDateEnd, ValueRow valueRow, int toleranceInDays)
        {
            try
            {
                if (serviceDateStart != null || serviceDateEnd != null)
                {
                    DateTime? loadingDate = valueRow.TryGetRowDataByInternalName<DateTime?>("UserDefined3");
                    if (loadingDate != null)
                    {
                        var dateValidator = new CheckDateIsInRange();
                        var settings = CheckDateIsInRange.Settings.Default;
                        settings.ToleranceInDays = toleranceInDays;
                        var isInRange = dateValidator.CheckDate(serviceDateStart, serviceDateEnd, loadingDate, loadingDate, settings);
                        return isInRange;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return true;
        }

        /// <summary>
        /// Writes one rate's share into a row: net and gross are scaled by the factor, while the
        /// tax rate is written unscaled. A missing VAT amount is computed from the rate. Example:
        /// net 200, rate 19 and factor 0.5 give VAT 38 and gross 238, so the cells become net 100,
        /// gross 119 and tax rate 19.
        /// </summary>
        private void SetValues(LineItemDataRow lineItemDataRowToUpdate, decimal factorValue, LineItemDataColumn netColumn, LineItemDataColumn grossColumn, LineItemDataColumn taxRateColumn, decimal netValue, decimal? vatValue, decimal taxRateValue)
        {
            if (vatValue == null)
            {
                vatValue = netValue * (taxRateValue / 100.0m);
            }
            decimal grossValue = netValue + vatValue ?? 0;
            LineItemDataCell netCell = lineItemDataRowToUpdate.GetOrCreateCell(netColumn.ColumnName);
            netCell.Set(netValue * factorValue);
            LineItemDataCell grossCell = lineItemDataRowToUpdate.GetOrCreateCell(grossColumn.ColumnName);
            grossCell.Set(grossValue * factorValue);
            LineItemDataCell taxCell = lineItemDataRowToUpdate.GetOrCreateCell(taxRateColumn.ColumnName);
            taxCell.Set(taxRateValue);
        }
        /// <summary>
        /// Collects distinct values for one field from the tables named Invoice Line Items and from
        /// the header result with the same internal name.
        /// </summary>
        private List<string> GetValuesFromDocument(RecognitionDocument document, List<LineItemDataTable> dataTables, string internalNameOfField)
        {
            var documentValues = GetCellValues(dataTables.Where(x => x.InternalName == "Invoice Line Items").ToList(), internalNameOfField);
            var recognitionResult = document.GetFinalResultByInternalName(internalNameOfField);
            if (recognitionResult != null)
            {
                string fieldText = recognitionResult.Text;
                if (!string.IsNullOrWhiteSpace(fieldText))
                {
                    // Header text is split only when it contains Environment.NewLine; each
                    // carriage return or line feed then separates values, and blank pieces are
                    // dropped.
                    if (fieldText.Contains(Environment.NewLine))
                    {
                        string[] strings = fieldText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var text in strings)
                        {
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                documentValues.Add(text.Trim());
                            }
                        }
                    }
                    else
                    {
                        documentValues.Add(fieldText.Trim());
                    }
                }
            }
            {
            // Removes duplicates between table values and header values; the comparison is
            // case-sensitive.
            documentValues = documentValues.Distinct().ToList();
            }
            return documentValues;
        }

        /// <summary>
        /// Returns the distinct non-blank texts of one column across the given tables; tables
        /// lacking the column, looked up by internal name or name, are skipped. Texts are kept
        /// untrimmed and compared case-sensitively.
        /// </summary>
        private static List<string> GetCellValues(List<LineItemDataTable> dataTables, string internalNameOfField)
        {
            List<string> avisNos = new List<string>();
            foreach (LineItemDataTable dataTable in dataTables)
            {
                LineItemDataColumn column = dataTable.GetColumnByInternalNameOrName(internalNameOfField);
                if (column == null)
                {
                    continue;
                }
                foreach (var dataRow in dataTable)
                {
                    LineItemDataCell dataCell = dataRow.GetCellByColumn(column);
                    if (dataCell != null && !string.IsNullOrWhiteSpace(dataCell.Text))
                    {
                        avisNos.Add(dataCell.Text);
                    }
                }
            }
            avisNos = avisNos.Distinct().ToList();
            return avisNos;
        }
    }
}
