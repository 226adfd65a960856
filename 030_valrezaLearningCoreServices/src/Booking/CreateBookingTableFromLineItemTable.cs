/*
 * Builds a booking table from recognised line items: it can first complete the gross or net amount
 * column by tax calculation, then merges the line items into a grouped table and creates one
 * booking row per grouped row, filling each cell from a fixed chain of sources. After the rows are
 * built, negative amounts are made positive and the debit/credit sign is swapped, and the booking
 * table's gross column may be recalculated. Amount completion takes a document tax rate from the
 * invoice totals and writes it, with matching tax keys, into the rows. It then tries rounding
 * modes in turn until the summed line amounts fit the invoice total, and writes cells in a second
 * pass once a mode is chosen. Services are resolved from the IoC kernel on each call; apart from
 * the static logger, all state lives in the tables passed in.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Validation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.Services.Booking
{
    /// <summary>
    /// Erzeugt eine Buchungstabelle in der jede Position aus den Werten der
    /// jeweiligen Spalten der Quelle gefüllt wird.
    /// </summary>
    public class CreateBookingTableFromLineItemTable
    {
        /// <summary>
        /// Static logger shared by all instances; the class has no other fields, so each call works
        /// only on the tables and services it is handed.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreateBookingTableFromLineItemTable));

        /// <summary>
        /// Erzeugt eine Buchungstabelle.
        /// </summary>
        /// <param name="doctype"></param>
        /// <param name="clientId"></param>
        /// <param name="profile"></param>
        /// <param name="documentInputType"></param>
        /// <param name="lineItemDataTable">Die Positionstabelle des Erkennungsergebnisses</param>
        /// <param name="groupedTargetTable">Die Tabelle enthält Buchungen zur Gruppierung</param>
        /// <param name="bookingTable">Die zu erzeugende Buchungstabelle (Inhalt wird übergeschrieben)</param>
        /// <param name="postingTextFromField">Eingabe des Buchungstexts am Dokumentendialog</param>
        /// <param name="getResult"></param>
        /// <param name="fillGrossColumnByCalculation"></param>
        public void CreateBookingTable(string groupIdentifierColumnName, string selectedColumnName, Doctype doctype, int clientId, Profile profile, DocumentInputType documentInputType, LineItemDataTable lineItemDataTable, LineItemDataTable groupedTargetTable, LineItemDataTable bookingTable, bool groupTable, string postingTextFromField, IGetRecognitionResult getResult, bool fillGrossColumnByCalculation = false)
        {
            DebugCTTools.WriteLine4Debug("CreateBookingTable() started", true);
            // Margin for matching summed line amounts against invoice totals. The same 0.1 is
            // passed to the private overload and to every fill, and MathExtensions.IsSimilar
            // compares with it; for example a line sum of 118.95 is checked against a gross total
            // of 119.00 with this margin.
            decimal tolerance = (decimal)0.1;
            // Amount completion runs on both the raw line items and the grouped target before the
            // merge, so the merged rows already carry the computed amounts.
            if (fillGrossColumnByCalculation)
            {
                bool fillGross;
                bool fillNet;
                // The flags start as fillGross true and fillNet false. Both end false when the
                // table has a net/gross mapping but no gross column. The defaults are kept when
                // the table name has no mapping or neither column exists.
                FillGrossOrNetColumn(lineItemDataTable, out fillGross, out fillNet);
                // Gross wins when both flags are set; the net path runs only when gross is not
                // requested.
                if (fillGross)
                {
                    _log.InfoFormat("Brutto Spalte in den Positionsdaten wird befüllt!");
                    FillGrossColumn(lineItemDataTable, tolerance, doctype, getResult, profile, clientId);
                    FillGrossColumn(groupedTargetTable, tolerance, doctype, getResult, profile, clientId);
                }
                else if (fillNet)
                {
                    _log.WarnFormat("Netto Spalte in den Positionsdaten wird befüllt!");
                    FillNetColumn(lineItemDataTable, tolerance, doctype, getResult, profile, clientId);
                    FillNetColumn(groupedTargetTable, tolerance, doctype, getResult, profile, clientId);
                }
                else
                {
                    // Reached for example when the gross column is missing; no amounts are
                    // computed, but merging and booking still go ahead.
                    _log.ErrorFormat("Weder Brutto noch Netto Spalte können befüllt werden!");
                }
            }
            else
            {
                _log.InfoFormat("Brutto Spalte in den Positionsdaten wird nicht befüllt!");
            }

            // One merger instance, built with the group identifier and selected column names, is
            // used for the line item merge and again for the booking table afterwards.
            var merge = new LineItemDataTableMerger(groupIdentifierColumnName, selectedColumnName);
            merge.MergeDataTable(lineItemDataTable, groupedTargetTable, doctype, groupTable);
            // The recognition source is copied before the doctype check, so it is set even when no
            // booking rows are built.
            bookingTable.RecognitionSource = lineItemDataTable.RecognitionSource;
            // Without a doctype the booking table keeps whatever rows it already had; the sign
            // lookup and the format settings below both need the doctype.
            if (doctype == null) return;

            // The booking rows are built from groupedTargetTable rather than from the raw line
            // items, so there is one booking row per grouped row.
            CreateBookingTable(doctype, clientId, profile, documentInputType, groupedTargetTable, bookingTable, postingTextFromField, getResult, fillGrossColumnByCalculation, tolerance);
            // The booking table is passed as both merge arguments, so the merger works in place on
            // the freshly built booking rows.
            merge.MergeDataTable(bookingTable, bookingTable, doctype, groupTable);

            DebugCTTools.WriteLine4Debug("CreateBookingTable() Finished", true);
        }

        /// <summary>
        /// Rebuilds bookingTable with one row per source row and fills every column through a chain
        /// of fallbacks. It then normalises amount signs and, if asked, recalculates the gross
        /// column. Values that were the same in every row of the old booking table serve as a late
        /// fallback for the new rows.
        /// </summary>
        private void CreateBookingTable(Doctype doctype, int clientId, Profile profile, DocumentInputType documentInputType, LineItemDataTable lineItemDataTable, LineItemDataTable bookingTable, string postingTextFromField, IGetRecognitionResult getResult, bool fillGrossColumnByCalculation, decimal tolerance)
        {
            // Must run before Rows.Clear, because it reads the old rows: it captures, per field
            // id, the result of each column whose old cells all held one value.
            var fieldValuesByFieldId = GetFieldValuesByFieldId(bookingTable);
            bookingTable.Rows.Clear();

            // With no source rows the booking table stays empty, but the gross fill at the end
            // still runs on it.
            if (lineItemDataTable.Rows.Any())
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var creditDebitSignField = fieldService.GetFieldByInternalName("DebitAndCreditSign");
                var postingTextField = fieldService.GetFieldByInternalName("PostingText");
                var validValueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                // First() requires the sign field to have at least one value list. The cache built
                // from it turns sign keys into value rows per client, both for defaults and for
                // the swaps below.
                var cache = validValueListService.CreateDatabaseSearchCache(creditDebitSignField.ValueListIds.First(), false);
                var creditDebiteSignService = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>();
                // Two sign keys are read for the input type and profile, one for credit notes and
                // one for invoices; the sign pass below also swaps between them when amounts are
                // negative.
                string creditDebitSignCreditNote = creditDebiteSignService.GetCreditDebitSignForCreditNote(documentInputType, profile);
                string creditDebitSignInvoice = creditDebiteSignService.GetCreditDebitSignForInvoice(documentInputType, profile);
                string creditDebitSignIncoming;

                // Chooses the default sign for new rows from the standard doctype. Debit-style
                // documents take the credit note sign and credit-style ones the invoice sign;
                // anything else falls back to the invoice sign and logs a warning.
                if (doctype.StandardDoctype.IncomingDocumentAsDebit())
                {
                    creditDebitSignIncoming = creditDebitSignCreditNote;
                }
                else if (doctype.StandardDoctype.IncomingDocumentAsCredit())
                {
                    creditDebitSignIncoming = creditDebitSignInvoice;
                }
                else
                {
                    _log.Warn($@"Bitte SOLL/HABEN für {doctype.StandardDoctype} prüfen");
                    creditDebitSignIncoming = creditDebitSignInvoice;
                }

                foreach (var inputRow in lineItemDataTable)
                {
                    // Every booking column gets a cell, system columns included, so each new row
                    // has the full column set.
                    var newRow = bookingTable.CreateNewRow();
                    foreach (LineItemDataColumn bookingTableColumn in bookingTable.Columns)
                    {
                        var currentTargetCell = newRow.GetOrCreateCell(bookingTableColumn.ColumnName);
                        // Columns whose name starts with two underscores keep the empty cell
                        // created above and get no recognition result.
                        if (bookingTableColumn.ColumnName.StartsWith("__"))
                        {
                            continue; //System Column (like __RefDocNo)
                        }

                        // Finds the source column that feeds this booking column. PostingNet and
                        // PostingGross try the line total columns first; the others match by field
                        // id and then by name.
                        var colForMerge = GetColumnForMerge(lineItemDataTable, bookingTableColumn);

                        RecognitionResult recResult = null;

                        var inputCell = inputRow.GetCellByColumn(colForMerge);
                        // A source column with a recognition result always wins. The fallback
                        // chain below runs only when there is no such column or its cell has no
                        // result.
                        if (colForMerge != null && inputCell != null && inputCell.RecognitionResult != null)
                        {
                            // The booking cell gets a clone rather than the source cell's
                            // instance. If Clone returns something other than a RecognitionResult,
                            // the cast gives null and the cell ends with the Empty default.
                            recResult = inputCell.RecognitionResult?.Clone() as RecognitionResult;
                        }
                        else
                        {
                            // The fallbacks need a field internal name; columns without one are
                            // only logged and end with an Empty result.
                            if (!string.IsNullOrWhiteSpace(bookingTableColumn.InternalNameOfField))
                            {
                                // When no source column supplies a sign, the sign column gets the
                                // default incoming sign, resolved through the cache and marked
                                // ValidatedByUser.
                                if (bookingTableColumn.InternalNameOfField == "DebitAndCreditSign")
                                {
                                    recResult = new RecognitionResult(RecognitionSource.XmlDefaultMapping, creditDebitSignField.Id, creditDebitSignField.Name, creditDebitSignField.InternalName);
                                    var newValue = cache.GetEntryByKey(creditDebitSignIncoming, clientId);
                                    recResult.Set(newValue);
                                    recResult.Validity = ValidityContainer.ValidatedByUser;
                                }

                                // Fallback order for the other fields: the row's own posting text
                                // cell, then the document-level result, then the value shared by
                                // all old booking rows, then the dialog posting text, then the
                                // row's Description cell. Each step runs only while recResult is
                                // still null.
                                if (recResult == null)
                                {
                                    if (postingTextField != null)
                                    {
                                        if (bookingTableColumn.InternalNameOfField == "PostingText")
                                        {
                                            // Posting text is looked up by field id on the source
                                            // row, so text captured per line item comes before
                                            // document-level values.
                                            var lidCell = inputRow.GetCellByFieldId(postingTextField.Id);
                                            if (lidCell != null)
                                            {
                                                recResult = new RecognitionResult(RecognitionSource.XmlDefaultMapping, postingTextField.Id, postingTextField.Name, postingTextField.InternalName);
                                                recResult.Set(lidCell.Text, lidCell.InternalValue);
                                            }
                                        }
                                    }
                                }

                                if (recResult == null)
                                {
                                    // Document-level result for the same internal name. Since this
                                    // is asked for each row, a header value is repeated on every
                                    // booking row that has no line-level value.
                                    recResult = getResult.GetResult(bookingTableColumn.InternalNameOfField);
                                }

                                if (recResult == null)
                                {
                                    // The dictionary only holds fields whose old cells all shared
                                    // one value, so values that differed from row to row in the
                                    // previous table are not carried over.
                                    if (fieldValuesByFieldId.ContainsKey(bookingTableColumn.FieldId))
                                    {
                                        // The RecognitionResult captured from the old rows is
                                        // cloned for every new row.
                                        recResult = fieldValuesByFieldId[bookingTableColumn.FieldId]?.Clone() as RecognitionResult;
                                    }
                                }

                                if (recResult == null)
                                {
                                    if (postingTextField != null)
                                    {
                                        if (bookingTableColumn.InternalNameOfField == "PostingText")
                                        {
                                            // Dialog text is used only when it is not blank, and
                                            // only after line-level, document-level and old table
                                            // values were tried.
                                            if (!string.IsNullOrWhiteSpace(postingTextFromField))
                                            {
                                                recResult = new RecognitionResult(RecognitionSource.XmlDefaultMapping, postingTextField.Id, postingTextField.Name, postingTextField.InternalName);
                                                recResult.Set(postingTextFromField);
                                            }
                                        }
                                    }
                                }

                                if (recResult == null)
                                {
                                    if (postingTextField != null)
                                    {
                                        if (bookingTableColumn.InternalNameOfField == "PostingText")
                                        {
                                            // Last resort for posting text: the row's Description
                                            // cell, with its text and internal value copied as
                                            // they are.
                                            var lidCell = inputRow.GetCellByInternalName("Description");
                                            if (lidCell != null)
                                            {
                                                recResult = new RecognitionResult(RecognitionSource.XmlDefaultMapping, postingTextField.Id, postingTextField.Name, postingTextField.InternalName);
                                                recResult.Set(lidCell.Text, lidCell.InternalValue);
                                            }
                                        }
                                    }
                                }

                                if (recResult == null)
                                {
                                    _log.DebugFormat("{0} ist nicht gemappt!", bookingTableColumn.InternalNameOfField);
                                }
                            }
                            else
                            {
                                _log.Warn($"No Result for {bookingTableColumn.ColumnName} in Row {inputRow.Index}");
                            }
                        }

                        // A cell still without a result gets an Empty-source result that carries
                        // the column's field id, name and internal name, so the cell stays bound
                        // to its field.
                        if (recResult == null)
                        {
                            recResult = new RecognitionResult(RecognitionSource.Empty, bookingTableColumn.FieldId, bookingTableColumn.FieldName, bookingTableColumn.InternalNameOfField);
                        }
                        currentTargetCell.RecognitionResult = recResult;

                    }
                }

                // Sign normalisation runs inside a try. An exception is logged and not rethrown,
                // so the method goes on to the gross fill.
                try
                {
                    if (bookingTable.Rows.Any())
                    {
                        var colNet = (LineItemDataColumn)bookingTable.GetColumnByInternalNameOrName("PostingNet");
                        var colGross = (LineItemDataColumn)bookingTable.GetColumnByInternalNameOrName("PostingGross");
                        var colDebitCredit = (LineItemDataColumn)bookingTable.GetColumnByInternalNameOrName("DebitAndCreditSign");

                        // All three columns are needed. If any is missing, no sign normalisation
                        // takes place, and with a debugger attached execution breaks once.
                        if (colNet != null && colGross != null && colDebitCredit != null)
                        {
                            foreach (LineItemDataRow newRow in bookingTable)
                            {
                                var cellNet = newRow.GetOrCreateCell(colNet.ColumnName);
                                var cellGross = newRow.GetOrCreateCell(colGross.ColumnName);
                                var cellDebitCredit = newRow.GetOrCreateCell(colDebitCredit.ColumnName);
                                var netValue = DecimalNullParser.Parse(cellNet.InternalValue);
                                var grossValue = DecimalNullParser.Parse(cellGross.InternalValue);
                                // A negative amount is made positive and the sign swapped instead.
                                // For example net -50 and gross -59.50 on a row with the invoice
                                // sign become 50 and 59.50 with the credit note sign. A row with
                                // no sign value starts from the default incoming sign. A key that
                                // matches neither sign stays as it is, while the amounts are still
                                // negated.
                                if (netValue < 0 || grossValue < 0)
                                {
                                    var creditDebitSignValue = (cellDebitCredit.InternalValue as IValueRow);
                                    var incomingValue = creditDebitSignValue?.Key ?? creditDebitSignIncoming;
                                    if (incomingValue == creditDebitSignCreditNote)
                                    {
                                        incomingValue = creditDebitSignInvoice;
                                    }
                                    else if (incomingValue == creditDebitSignInvoice)
                                    {
                                        incomingValue = creditDebitSignCreditNote;
                                    }
                                    var newValue = cache.GetEntryByKey(incomingValue, clientId);
                                    cellDebitCredit.Set(newValue);
                                    cellNet.Set(netValue * (decimal)-1);
                                    cellGross.Set(grossValue * (decimal)-1);
                                }
                                else
                                {
                                    var creditDebitSignValue = (cellDebitCredit.InternalValue as IValueRow);
                                    // Rows that are not negative only get the default sign when
                                    // their sign cell has no value row; an existing sign is left
                                    // alone.
                                    if (creditDebitSignValue == null)
                                    {
                                        var newValue = cache.GetEntryByKey(creditDebitSignIncoming, clientId);
                                        cellDebitCredit.Set(newValue);
                                    }
                                }
                            }
                        }
                        else
                        {
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Wichtige Spalten fehlen!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            // The booking table's gross column is recalculated after the sign pass, so the sums
            // see positive amounts and the final sign keys.
            if (fillGrossColumnByCalculation)
            {
                _log.InfoFormat("Brutto Spalte in der Buchungstabelle wird befüllt!");
                FillGrossColumn(bookingTable, tolerance, doctype, getResult, profile, clientId);
            }
            else
            {
                _log.InfoFormat("Brutto Spalte in der Buchungstabelle wird nicht befüllt!");
            }
        }


        /// <summary>
        /// Gets the column for merge.
        /// For the posting net and gross columns the TotalPrice or TotalPriceGross columns of the LineItemDataTable are used
        /// </summary>
        /// <param name="lineItemDataTable">The line item data table.</param>
        /// <param name="bookingTableColumn">The booking table column.</param>
        /// <returns></returns>
        private static LineItemDataColumn GetColumnForMerge(LineItemDataTable lineItemDataTable, LineItemDataColumn bookingTableColumn)
        {
            var lidyColumnForMerge = (LineItemDataColumn)null;
            string lidyColumnForMergeFieldName = "";
            // PostingNet maps to TotalPrice and PostingGross to TotalPriceGross; any other column
            // skips this step.
            if (bookingTableColumn.InternalNameOfField == "PostingNet")
            {
                lidyColumnForMergeFieldName = "TotalPrice";
            }
            else if (bookingTableColumn.InternalNameOfField == "PostingGross")
            {
                lidyColumnForMergeFieldName = "TotalPriceGross";
            }
            if (!string.IsNullOrWhiteSpace(lidyColumnForMergeFieldName))
            {
                lidyColumnForMerge = (LineItemDataColumn)lineItemDataTable.GetColumnByInternalNameOrName(lidyColumnForMergeFieldName);
            }
            // Falls back to matching by field id, then by internal name or name. The result may be
            // null, which the caller treats as having no source column.
            if (lidyColumnForMerge == null)
            {
                lidyColumnForMerge = (LineItemDataColumn)lineItemDataTable.GetColumnByFieldId(bookingTableColumn.FieldId);
            }
            if (lidyColumnForMerge == null)
            {
                lidyColumnForMerge = (LineItemDataColumn)lineItemDataTable.GetColumnByInternalNameOrName(bookingTableColumn.InternalNameOfField);
            }
            return lidyColumnForMerge;
        }

        /// <summary>
        /// Decides which amount column of a known table to complete. The caller fills gross when
        /// fillGross is set, and otherwise fills net when fillNet is set.
        /// </summary>
        public void FillGrossOrNetColumn(LineItemDataTable table, out bool fillGross, out bool fillNet)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field grossColumnField;
            Field netColumnField;
            // These defaults are returned unchanged when the table name has no net/gross mapping
            // or the table has neither amount column.
            fillGross = true;
            fillNet = false;
            var tableName = table.InternalName;
            if (GetNetAndGrossColumnField(fieldService, tableName, out grossColumnField, out netColumnField))
            {
                // Columns are looked up by the field's Name, not by its internal name.
                var grossColumn = (LineItemDataColumn)table.GetColumn(grossColumnField.Name);
                var netColumn = (LineItemDataColumn)table.GetColumn(netColumnField.Name);

                if (grossColumn == null && netColumn == null) return;
                if (grossColumn != null)
                {
                    var grossIsEmpty = table.Rows.All(x => x.GetOrCreateCell(grossColumnField.Name).InternalValue != null);
                    if (grossIsEmpty)
                        fillNet = true;
                    var allCellsEmpty = table.Rows.All(x => x.GetOrCreateCell(grossColumnField.Name).InternalValue == null);
                    if (allCellsEmpty)
                        fillNet = false;
                }
                else
                {
                    // With no gross column both flags end false, so neither fill runs.
                    fillGross = false;
                    return;
                }

                if (netColumn != null)
                {
                    var netIsEmpty = table.Rows.All(x => x.GetOrCreateCell(netColumnField.Name).InternalValue == null);
                    if (netIsEmpty)
                        fillGross = false;

                    var allCellsUsed = table.Rows.All(x => x.GetOrCreateCell(netColumnField.Name).InternalValue != null);
                    if (allCellsUsed)
                        fillGross = true;
                }
                else
                {
                    // With no net column fillNet is cleared, which leaves only the gross decision.
                    fillNet = false;
                }
            }
        }

        /// <summary>
        /// Completes the net column from gross amounts and per-row tax rates and checks the summed
        /// result against the invoice net total. It mirrors FillGrossColumn, but it does not derive
        /// rates from tax keys and has no final half-unit fallback.
        /// </summary>
        private void FillNetColumn(LineItemDataTable table, decimal tolerance, Doctype doctype, IGetRecognitionResult recResultReader, Profile profile, int clientId)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field grossColumnField;
            Field netColumnField;

            var tableName = table.InternalName;
            // Tables with no net/gross mapping return without changes.
            if (GetNetAndGrossColumnField(fieldService, tableName, out grossColumnField, out netColumnField))
            {
                var invoiceNetField = fieldService.GetFieldByInternalName("NetTotal");
                var invoiceNetTotalField = fieldService.GetFieldByInternalName("NetTotal");
                var taxRateField = fieldService.GetFieldByInternalName("TaxRate");
                var taxRateKeyField = fieldService.GetFieldByInternalName("TaxRateKey");

                // Both values here read the NetTotal field. The tax rate lookup is given the
                // invoice gross total.
                var netTotal = GetDecimalValue(recResultReader, invoiceNetField);
                var netTotalTotalLineItems = GetDecimalValue(recResultReader, invoiceNetTotalField);
                var grossTotal = GetDecimalValue(recResultReader, fieldService.GetFieldByInternalName("Gross"));
                // The tax rates allowed for the profile and client are what the calculator may
                // return when it derives a rate from the invoice totals.
                var taxRates = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>().GetTaxRates(profile, clientId);
                var taxRate = GetTaxRate(recResultReader, grossTotal, fieldService, taxRates);
                // A rate found for the document is written into every row, replacing existing
                // per-row rates; when no rate is found, the rows keep their own.
                SetTaxRate(table, taxRateField, taxRate);
                // Tax keys are then looked up for rows that now have a decimal rate but no key.
                SetDefaultTaxRateKey(table, profile, clientId, taxRateKeyField, taxRateField);
                // Current sum of the net column. If it already fits the invoice net total, or
                // there is no total and the sum is above 0.1 in magnitude, the existing amounts
                // are kept and nothing is recalculated.
                var netColumnAmount = table.GetColumnAmount(netColumnField.Name);
                if (netColumnAmount != null)
                {
                    if (netTotal != null && MathExtensions.IsSimilar(netTotal, netColumnAmount, tolerance))
                    {
                        _log.InfoFormat("Bruttobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", netColumnAmount.Value);
                        return;
                    }

                    if (netTotal == null && Math.Abs(netColumnAmount.Value) > (decimal)0.1)
                    {
                        _log.InfoFormat("Kein Vergleichsbetrag vorhanden! Verwende gruppierten Betrag: {0}", netColumnAmount.Value);
                        return;
                    }
                }

                // Cell text is formatted with the highest decimal count set for any of the fields
                // involved, and never fewer than 2.
                var decimals = GetHighestDecimalPrecisionForFieldsFromFormatProvider(doctype, grossColumnField, netColumnField, invoiceNetTotalField, invoiceNetField);


                // Each rounding mode is first tried as a dry run that only sums. The mode that
                // fits is then run again with writing on, so net cells change only once a mode
                // fits the total. The order is Mercantile, Down, Normal, Up.
                if (netTotal != null)
                {
                    _log.InfoFormat("Netto: {0} analysiere mögliche Rundungen!", netTotal.Value);

                    var cNetCalcAw = GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Mercantile, netColumnField, doctype, false, decimals);
                    if (MathExtensions.IsSimilar(cNetCalcAw, netTotal.Value, tolerance))
                    {
                        _log.InfoFormat("Nettobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cNetCalcAw);
                        GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Mercantile, netColumnField, doctype, true, decimals);
                    }
                    else
                    {
                        var cNetCalcDown = GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Down, netColumnField, doctype, false, decimals);
                        if (MathExtensions.IsSimilar(cNetCalcDown, netTotal.Value, tolerance))
                        {
                            _log.InfoFormat("Nettobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cNetCalcDown);
                            GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Down, netColumnField, doctype, true, decimals);
                        }
                        else
                        {
                            var cNetCalcNearest = GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Normal, netColumnField, doctype, false, decimals);
                            if (MathExtensions.IsSimilar(cNetCalcNearest, netTotal.Value, tolerance))
                            {
                                _log.InfoFormat("Nettobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cNetCalcNearest);
                                GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Normal, netColumnField, doctype, true, decimals);
                            }
                            else
                            {
                                var cNetCalcUp = GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Up, netColumnField, doctype, false, decimals);
                                if (MathExtensions.IsSimilar(cNetCalcUp, netTotal.Value, tolerance))
                                {
                                    _log.InfoFormat("Nettobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cNetCalcUp);
                                    GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Up, netColumnField, doctype, true, decimals);
                                }
                                else
                                    _log.InfoFormat("Keine Netto Ermittlung auf {0} möglich", netTotal.Value);
                            }
                        }
                    }
                }
                else
                {
                    // With no invoice total to compare against, mercantile rounding is written
                    // directly.
                    var cNetCalc = GetNetValueWithRoundingMode(table, taxRateKeyField, taxRateField, grossColumnField, RoundingMode.Mercantile, netColumnField, doctype, true, decimals);
                    _log.InfoFormat("Kein Vergleichsbetrag vorhanden! Verwende: {0}", cNetCalc);
                }
            }
        }

        /// <summary>
        /// Completes the gross column from net amounts and per-row tax rates and checks the summed
        /// result against the invoice gross total.
        /// </summary>
        private void FillGrossColumn(LineItemDataTable table, decimal tolerance, Doctype doctype, IGetRecognitionResult recResultReader, Profile profile, int clientId)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            Field grossColumnField;
            Field netColumnField;

            var tableName = table.InternalName;
            // Only AccountingTable and Invoice Line Items have a net/gross column pair; other
            // tables are left untouched.
            if (GetNetAndGrossColumnField(fieldService, tableName, out grossColumnField, out netColumnField))
            {
                var invoiceGrossField = fieldService.GetFieldByInternalName("Gross");
                var invoiceNetField = fieldService.GetFieldByInternalName("NetTotal");
                var taxRateField = fieldService.GetFieldByInternalName("TaxRate");
                var taxRateKeyField = fieldService.GetFieldByInternalName("TaxRateKey");
                
                //Preise brutto
                var grossTotal = GetDecimalValue(recResultReader, invoiceGrossField);
                var taxRates = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>().GetTaxRates(profile, clientId);
                // The document rate comes from the invoice gross total paired with one of the net
                // totals.
                var taxRate = GetTaxRate(recResultReader, grossTotal, fieldService, taxRates);
                // The order matters: the document rate is written first, tax keys are then derived
                // from rates, and finally rows that have a key but still no rate take the rate
                // from the key.
                SetTaxRate(table, taxRateField, taxRate);
                SetDefaultTaxRateKey(table, profile, clientId, taxRateKeyField, taxRateField);
                SetTaxRateByTaxRateKey(table, profile, clientId, taxRateKeyField, taxRateField);
                // Current sum of the gross column, compared against the invoice gross total before
                // any recalculation.
                var grossTotalLineItems = table.GetColumnAmount(grossColumnField.Name);
                if (grossTotalLineItems != null)
                {
                    if (grossTotal != null && MathExtensions.IsSimilar(grossTotal, grossTotalLineItems, tolerance))
                    {
                        _log.InfoFormat("Bruttobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", grossTotalLineItems.Value);
                        return;
                    }

                    // With no invoice gross total, a line sum of 0.05 counts as empty and is
                    // recalculated, while a sum of 12.00 is kept as it is.
                    if (grossTotal == null && Math.Abs(grossTotalLineItems.Value) > (decimal)0.1)
                    {
                        _log.InfoFormat("Kein Vergleichsbetrag vorhanden! Verwende gruppierten Betrag: {0}", grossTotalLineItems.Value);
                        return;
                    }
                }

                // The format's decimal count drives both the rounding and the text written into
                // the cells.
                var decimals = GetHighestDecimalPrecisionForFieldsFromFormatProvider(doctype, grossColumnField, netColumnField, invoiceGrossField, invoiceNetField);

                if (grossTotal != null)
                {
                    _log.InfoFormat("Brutto: {0} analysiere mögliche Rundungen!", grossTotal.Value);

                    // Dry runs try the rounding modes in the order Mercantile, Down, Normal, Up.
                    // Only the mode whose summed gross fits the invoice total is repeated with
                    // cell writing on.
                    var cGrossCalcAw = GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Mercantile, grossColumnField, doctype, false, decimals);
                    if (MathExtensions.IsSimilar(cGrossCalcAw, grossTotal.Value, tolerance))
                    {
                        _log.InfoFormat("Bruttobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cGrossCalcAw);
                        GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Mercantile, grossColumnField, doctype, true, decimals);
                    }
                    else
                    {
                        var cGrossCalcDown = GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Down, grossColumnField, doctype, false, decimals);
                        if (MathExtensions.IsSimilar(cGrossCalcDown, grossTotal.Value, tolerance))
                        {
                            _log.InfoFormat("Bruttobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cGrossCalcDown);
                            GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Down, grossColumnField, doctype, true, decimals);
                        }
                        else
                        {
                            var cGrossCalcNearest = GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Normal, grossColumnField, doctype, false, decimals);
                            if (MathExtensions.IsSimilar(cGrossCalcNearest, grossTotal.Value, tolerance))
                            {
                                _log.InfoFormat("Bruttobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cGrossCalcNearest);
                                GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Normal, grossColumnField, doctype, true, decimals);
                            }
                            else
                            {
                                var cGrossCalcUp = GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Up, grossColumnField, doctype, false, decimals);
                                if (MathExtensions.IsSimilar(cGrossCalcUp, grossTotal.Value, tolerance))
                                {
                                    _log.InfoFormat("Bruttobetrag aus Gruppierung passt! Verwende gruppierten Betrag: {0}", cGrossCalcUp);
                                    GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Up, grossColumnField, doctype, true, decimals);
                                }
                                else
                                {
                                    // Last attempt when no mode fits within the margin: mercantile
                                    // values are still written if the gap is under 0.5. For
                                    // example a total of 119.00 against a calculated 118.70 gives
                                    // delta 0.30, and the cells are written; against 118.40 the
                                    // delta is 0.60, and only a log entry is made.
                                    var cGrossCalcAw2 = GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Mercantile, grossColumnField, doctype, false, decimals);
                                    var delta = grossTotal.Value - cGrossCalcAw2;
                                    if (Math.Abs(delta) < (decimal)0.5)
                                    {
                                        GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Mercantile, grossColumnField, doctype, true, decimals);
                                    }
                                    else
                                    {
                                        _log.InfoFormat("Keine Brutto Ermittlung auf {0} möglich (Differenz: {1})", grossTotal.Value, delta);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no invoice gross total, mercantile gross values are written directly
                    // and their sum is only logged.
                    var cGrossCalc = GetGrossValueWithRoundingMode(table, taxRateKeyField, taxRateField, netColumnField, RoundingMode.Mercantile, grossColumnField, doctype, true, decimals);
                    _log.InfoFormat("Kein Vergleichsbetrag vorhanden! Verwende: {0}", cGrossCalc);
                }
            }
        }

        /// <summary>
        /// Gets the highest decimal precision for fields from format provider.
        /// </summary>
        /// <param name="doctype">The doctype.</param>
        /// <param name="fields">The fields.</param>
        /// <returns></returns>
        private static int GetHighestDecimalPrecisionForFieldsFromFormatProvider(Doctype doctype, params Field[] fields)
        {
            // Starts at 2 and only ever rises, so the result is at least 2 even when no settings
            // exist. For example a field with 2 display digits and 4 export digits gives 4.
            var decimalDigits = 2;
            foreach (var field in fields)
            {
                var completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                // Settings are looked up per field and then per doctype id. A missing container, a
                // missing setting or a format that is not an AmountFormatProvider counts as 2
                // digits.
                var doctypeDisplaySettingContainer = completionFieldBehaviorService.GetSettingContainer(field.Id);
                var doctypeDisplaySetting = doctypeDisplaySettingContainer?[doctype.Id];
                var displayFormat = (doctypeDisplaySetting?.DisplayFormat?.FormatProvider as AmountFormatProvider);
                var displayFormatDecimals = displayFormat?.DecimalDigits ?? 2;
                var exportFormat = (doctypeDisplaySetting?.ExportFormat?.FormatProvider as AmountFormatProvider);
                var exportFormatDecimals = exportFormat?.DecimalDigits ?? 2;
                var maxValue = Math.Max(displayFormatDecimals, exportFormatDecimals);
                if (maxValue > decimalDigits)
                    decimalDigits = maxValue;
            }
            return decimalDigits;
        }

        private static bool GetNetAndGrossColumnField(IFieldService fieldService, string internalNameOfTable, out Field grossColumnField, out Field netColumnField)
        {
            netColumnField = null;
            grossColumnField = null;
            // Maps the booking table to PostingNet/PostingGross and the line item table to
            // TotalPrice/TotalPriceGross; other table names get no calculation.
            if (internalNameOfTable == "AccountingTable")
            {
                netColumnField = fieldService.GetFieldByInternalName("PostingNet");
                grossColumnField = fieldService.GetFieldByInternalName("PostingGross");
            }
            else if (internalNameOfTable == "Invoice Line Items")
            {
                netColumnField = fieldService.GetFieldByInternalName("TotalPrice");
                grossColumnField = fieldService.GetFieldByInternalName("TotalPriceGross");
            }
            else
            {
                _log.WarnFormat("Keine Implementierung zur Bruttoberechnung für {0} vorhanden", internalNameOfTable);
                return false;
            }

            // Both fields must exist in the field service; if either is missing, calculation is
            // switched off for the table.
            if (netColumnField == null)
            {
                _log.WarnFormat("Keine Netto-Spalte zum Berechnen vorhanden ({0})!", internalNameOfTable);
                return false;
            }

            if (grossColumnField == null)
            {
                _log.WarnFormat("Keine Brutto-Spalte zum Berechnen vorhanden ({0})!", internalNameOfTable);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills empty tax rate cells from the Value of the row's tax key value row; a rate already
        /// present is not replaced.
        /// </summary>
        private static void SetTaxRateByTaxRateKey(LineItemDataTable bookingTable, Profile profile, int clientId, Field taxRateKeyField, Field taxRateField)
        {
            var validValueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

            foreach (var newRow in bookingTable.Rows)
            {
                // An exception for one row is logged, and the loop continues with the next row.
                try
                {
                    var taxRateKeyValueCell = newRow[taxRateKeyField.Name];
                    if (taxRateKeyValueCell != null)
                    {
                        if (taxRateKeyValueCell.InternalValue != null)
                        {
                            var taxRateKeyValueRow = (taxRateKeyValueCell.InternalValue as IValueRow);
                            if (taxRateKeyValueRow != null)
                            {
                                var taxRateValueCell = newRow[taxRateField.Name];
                                if (taxRateValueCell == null || taxRateValueCell.InternalValue == null)
                                {
                                    var currentTargetCell = newRow.GetOrCreateCell(taxRateField.Name);
                                    currentTargetCell.Set(taxRateKeyValueRow.Value);
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Gives each row a default tax key matching its decimal tax rate where the key cell is
        /// empty. Where a key exists and disagrees with the row's rate, it only logs an error.
        /// </summary>
        private static void SetDefaultTaxRateKey(LineItemDataTable bookingTable, Profile profile, int clientId, Field taxRateKeyField, Field taxRateField)
        {
            var validValueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

            // Without a tax rate column nothing is done. Without a tax key column the loop still
            // runs, but it neither sets nor checks a key.
            if ((bookingTable.Columns.All(x => x.ColumnName != taxRateField.Name)))
            {
                _log.ErrorFormat("Column {0} is missing in {1}", taxRateField.InternalName, bookingTable.TableName);
            }
            else
            {
                var taxRateKeyFieldFound = true;
                if ((bookingTable.Columns.All(x => x.ColumnName != taxRateKeyField.Name)))
                {
                    _log.WarnFormat("Column {0} is missing in {1}", taxRateKeyField.InternalName, bookingTable.TableName);
                    taxRateKeyFieldFound = false;
                }

                foreach (var newRow in bookingTable.Rows)
                {
                    try
                    {
                        var taxRateCell = newRow[taxRateField.Name];
                        if (taxRateCell != null)
                        {
                            if (taxRateCell.InternalValue != null)
                            {
                                // Only decimal rates qualify; any other value type gives null, and
                                // the row is skipped.
                                var taxRateValue = taxRateCell.InternalValue as decimal?;
                                if (taxRateValue.HasValue && taxRateKeyFieldFound)
                                {
                                    var taxKeyValue = validValueListService.GetDefaultTaxRateKey(profile, taxRateValue.Value, taxRateKeyField, clientId);
                                    if (taxKeyValue != null)
                                    {
                                        var taxRateKeyExistingCell = newRow[taxRateKeyField.Name];
                                        // A key is written only into an empty key cell, with its
                                        // display text and the value row as internal value.
                                        if (taxRateKeyExistingCell == null || taxRateKeyExistingCell.InternalValue == null)
                                        {
                                            var currentTargetCell = newRow.GetOrCreateCell(taxRateKeyField.Name);
                                            currentTargetCell.Set(taxKeyValue.DisplayValue, taxKeyValue);
                                        }
                                        else
                                        {
                                            //just to be shure: check if even the existing key is it right tax rate
                                            try
                                            {
                                                var taxRateKeyExistingValue = taxRateKeyExistingCell.InternalValue as IValueRow;
                                                if (taxRateKeyExistingValue != null)
                                                {
                                                    // The existing key's Value is parsed as a
                                                    // percentage. For example a key with value 7 on a
                                                    // row with rate 19 is logged as an error but kept.
                                                    var percentValue = DecimalNullParser.Parse(taxRateKeyExistingValue.Value);
                                                    if (percentValue != taxRateValue)
                                                    {
                                                        _log.Error($@"TaxKey: {taxRateKeyExistingValue.Key} has other TaxRate: {percentValue}% (Value of TaxKey) != {taxRateValue}% (TaxRate of Position)");
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                _log.Error(ex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
        }

        private static void SetTaxRate(LineItemDataTable bookingTable, Field taxRateField, decimal? taxRate)
        {
            const int MaxTaxRate = 50;

            // A null rate leaves the table unchanged; otherwise the same rate goes into every row.
            if (taxRate.HasValue)
            {
                // This exception is not caught by the fill methods or by CreateBookingTable, so it
                // reaches the caller.
                if (taxRate >= MaxTaxRate) throw new ArgumentOutOfRangeException(nameof(taxRate), taxRate, $"Max Value is {MaxTaxRate}");


                // The column is checked by internal name, but cells are written by the field's
                // Name.
                var taxRateColumn = bookingTable.GetColumnByInternalName(taxRateField.InternalName);
                if (taxRateColumn == null)
                {
                    _log.Error($"Please add {taxRateField.DisplayName}/{taxRateField.InternalName} to {bookingTable.TableName}");
                    return;
                }
                foreach (var newRow in bookingTable.Rows)
                {
                    var currentTargetCell = newRow.GetOrCreateCell(taxRateField.Name);
                    currentTargetCell.Set(taxRate);
                }
            }
        }

        /// <summary>
        /// Calculate the Tax Rate based Net and gross total of invoice
        /// May bill on differen taxable amounts
        /// </summary>
        /// <param name="recResultReader"></param>
        /// <param name="grossTotal"></param>
        /// <param name="fieldService"></param>
        /// <param name="taxRates"></param>
        /// <returns></returns>
        private static decimal? GetTaxRate(IGetRecognitionResult recResultReader, decimal? grossTotal, IFieldService fieldService, IEnumerable<decimal?> taxRates)
        {
            const int MaxTaxRate = 50;

            // Tries the net totals NetTotal, Net, Net2 and Net3 in that order against the same
            // gross total, and stops at the first one for which the calculator returns a rate.
            // Each value only counts if it passes the validity check in GetDecimalValue.
            var invoiceNetField = fieldService.GetFieldByInternalName("NetTotal");
            var netTotal = GetDecimalValue(recResultReader, invoiceNetField);
            var taxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(netTotal, grossTotal, taxRates);

            if (taxRate == null)
            {
                var invoiceNetField2 = fieldService.GetFieldByInternalName("Net");
                netTotal = GetDecimalValue(recResultReader, invoiceNetField2);
                taxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(netTotal, grossTotal, taxRates);

                if (taxRate == null)
                {
                    var invoiceNetField2b = fieldService.GetFieldByInternalName("Net2");
                    netTotal = GetDecimalValue(recResultReader, invoiceNetField2b);
                    taxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(netTotal, grossTotal, taxRates);

                    if (taxRate == null)
                    {
                        var invoiceNetField3 = fieldService.GetFieldByInternalName("Net3");
                        netTotal = GetDecimalValue(recResultReader, invoiceNetField3);
                        taxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(netTotal, grossTotal, taxRates);
                    }
                }
            }

            // A null rate passes this check, because a lifted comparison with null is false.
            if (taxRate >= MaxTaxRate) throw new ArgumentOutOfRangeException(nameof(taxRate), taxRate, $"Max Value is {MaxTaxRate}");
            return taxRate;
        }

        private static decimal? GetDecimalValue(IGetRecognitionResult getResult, Field field)
        {
            decimal? netTotal = null;
            // Returns a value only when the result exists, has an internal value and passes
            // IsSafe. An internal value that is not a decimal also yields null through the as
            // cast.
            var rec = getResult.GetResult(field.InternalName);
            if (rec != null
                && rec.InternalValue != null
                && rec.Validity.IsSafe())
            {
                netTotal = rec.InternalValue as decimal?;
            }
            return netTotal;
        }

        /// <summary>
        /// Computes each row's gross from its net and tax rate, rounds it with the given mode and
        /// decimals, and returns the signed sum that the caller compares with the invoice total.
        /// When addGrossCell is set, it also writes the rounded value and its formatted text into
        /// the gross column.
        /// </summary>
        private decimal GetGrossValueWithRoundingMode(LineItemDataTable bookingTable, Field taxRateKeyField, Field taxRateField, Field netColumnField, RoundingMode roundingMode, Field grossColumnField, Doctype doctype, bool addGrossCell = false, int decimals = 2)
        {
            decimal sum = 0m;
            var colDebitCredit = (LineItemDataColumn)bookingTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
            foreach (var lidyRow in bookingTable.Rows)
            {
                // The per-row tax lookup can write the key's rate into the row's tax rate cell, so
                // even a dry run with addGrossCell false changes tax cells.
                var taxRate = GetTaxRate(taxRateKeyField, taxRateField, lidyRow);
                var net = GetColumnValue(netColumnField, lidyRow);
                var gross = GetColumnValue(grossColumnField, lidyRow);


                var calcGross = CalculateGross(taxRate, net);

                if (calcGross != null)
                {
                    // Rows whose net and computed gross are both zero or missing add nothing and
                    // are not written.
                    if (net.IsNullOrZero() && calcGross.IsNullOrZero())
                    {
                        continue;
                    }
                    var calcGrossRound = MathExtensions.Round(calcGross, decimals, roundingMode);

                    if (calcGrossRound != null)
                    {
                        if (_log.IsDebugEnabled)
                            _log.DebugFormat("{0} -> {1}", calcGross, calcGrossRound);
                        bool addValue = false;
                        // Rows whose sign key is S are subtracted and all others added. For
                        // example rounded grosses of 100 with another key and 30 with key S sum to
                        // 70.
                        if (colDebitCredit != null)
                        {
                            var cellDebitCredit = lidyRow.GetCellByColumn(colDebitCredit);
                            if (cellDebitCredit != null)
                            {
                                var valueRow = (cellDebitCredit.InternalValue as IValueRow);
                                if (valueRow != null)
                                {
                                    if (valueRow.Key == "S")
                                        addValue = true;
                                }
                            }
                        }
                        if (addValue)
                        {
                            sum -= calcGrossRound.Value;
                        }
                        else
                        {
                            sum += calcGrossRound.Value;
                        }
                    }

                    if (addGrossCell)
                    {
                        if (grossColumnField != null)
                        {
                            string formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(grossColumnField, calcGrossRound, doctype);
                            lidyRow.AddDataCell(grossColumnField.Name, formattedTextForColumn, calcGrossRound);
                        }
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Mirror of the gross computation: net from gross and rate, rounded, signed by the S key
        /// and written when asked. Unlike the gross version, zero rows are not skipped.
        /// </summary>
        private decimal GetNetValueWithRoundingMode(LineItemDataTable bookingTable, Field taxRateKeyField, Field taxRateField, Field grossColumnField, RoundingMode roundingMode, Field netColumnField, Doctype doctype, bool addNetCell = false, int decimals = 2)
        {
            decimal sum = 0m;
            var colDebitCredit = (LineItemDataColumn)bookingTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
            foreach (var lidyRow in bookingTable.Rows)
            {
                // As in the gross version, this lookup may rewrite the row's tax rate cell from
                // its tax key even during a dry run.
                var taxRate = GetTaxRate(taxRateKeyField, taxRateField, lidyRow);
                var gross = GetColumnValue(grossColumnField, lidyRow);
                var net = GetColumnValue(netColumnField, lidyRow);

                var calcNet = CalculateNet(taxRate, gross);


                if (calcNet != null)
                {
                    var calcNetRound = MathExtensions.Round(calcNet, decimals, roundingMode);
                    if (calcNetRound != null)
                    {
                        if (_log.IsDebugEnabled)
                            _log.DebugFormat("{0} -> {1}", calcNet, calcNetRound);
                        bool addValue = false;
                        if (colDebitCredit != null)
                        {
                            var cellDebitCredit = lidyRow.GetCellByColumn(colDebitCredit);
                            if (cellDebitCredit != null)
                            {
                                var valueRow = (cellDebitCredit.InternalValue as IValueRow);
                                if (valueRow != null)
                                {
                                    if (valueRow.Key == "S")
                                        addValue = true;
                                }
                            }
                        }
                        if (addValue)
                            sum -= calcNetRound.Value;
                        else
                            sum += calcNetRound.Value;
                    }
                    
                    if (addNetCell)
                    {
                        if (netColumnField != null)
                        {
                            string formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(netColumnField, calcNetRound, doctype);
                            lidyRow.AddDataCell(netColumnField.Name, formattedTextForColumn, calcNetRound);
                        }
                    }
                }
            }
            return sum;
        }

        private static decimal? CalculateGross(decimal? taxRate, decimal? net)
        {
            const int MaxTaxRate = 50;

            decimal? result = null;
            // Returns null when net or rate is missing, so such rows are left out of the sums;
            // rates of 50 or more throw.
            if (net != null && taxRate != null)
            {
                if (taxRate >= MaxTaxRate) throw new ArgumentOutOfRangeException(nameof(taxRate), taxRate, $"Max Value is {MaxTaxRate}");

                result = net.CalcGrossFromNet(taxRate.Value);
            }
            return result;
        }

        private static decimal? CalculateNet(decimal? taxRate, decimal? gross)
        {
            const int MaxTaxRate = 50;

            decimal? result = null;
            // Returns null when gross or rate is missing, so such rows are left out of the sums;
            // rates of 50 or more throw.
            if (gross != null && taxRate != null)
            {
                if (taxRate >= MaxTaxRate) throw new ArgumentOutOfRangeException(nameof(taxRate), taxRate, $"Max Value is {MaxTaxRate}");

                result = gross.CalcNetFromGross(taxRate.Value);
            }
            return result;
        }

        private static decimal? GetColumnValue(Field field, LineItemDataRow row)
        {
            // Null arguments throw. A missing cell, a null value or any value that is not a
            // decimal yields null.
            if (field == null) throw new ArgumentNullException(nameof(field));
            if (row == null) throw new ArgumentNullException(nameof(row));
            decimal? result = null;
            var column = row[field.Name];
            if (column != null && column.InternalValue != null && !ReferenceEquals(column.InternalValue, ""))
            {
                result = column.InternalValue as decimal?;
            }

            return result;
        }

        private static decimal? GetTaxRate(Field taxRateKeyField, Field taxRateField, LineItemDataRow row)
        {
            const int MaxTaxRate = 50;

            // A tax key that is not a dummy wins: its DecimalValue is written into the tax rate
            // cell before the cell is read back, so key and rate stay in line. Without a usable
            // key, the cell's own decimal rate is used; when no tax rate cell exists, the key's
            // rate is returned.
            var taxKeyCell = row[taxRateKeyField.Name];
            decimal? taxRate = null;
            if (taxKeyCell != null && taxKeyCell.InternalValue != null)
            {
                var taxKeyValue = (taxKeyCell.InternalValue as IValueRow);
                if (taxKeyValue != null && !taxKeyValue.IsDummy)
                {
                    taxRate = taxKeyValue.DecimalValue;
                }
            }

            var taxCell = row[taxRateField.Name];
            if (taxCell != null)
            {
                if (taxRate.HasValue)
                    taxCell.InternalValue = taxRate;
                if (taxCell.InternalValue != null)
                    taxRate = taxCell.InternalValue as decimal?;
            }
            // Rates of 50 or more throw OperationCanceledException here, unlike the
            // ArgumentOutOfRangeException used by the other checks.
            if (taxRate >= MaxTaxRate) throw new OperationCanceledException($"ERR: TaxRate limit {MaxTaxRate}% reached {taxRate}");
            return taxRate;
        }


        private Dictionary<int, RecognitionResult> GetFieldValuesByFieldId(LineItemDataTable bookingTable)
        {
            // Returns, per field id, the first cell's result for each bound column whose linked
            // cells all share one internal value. Columns with differing values, no cells or a
            // field id of 0 or less are left out; for example a column holding 10 in every old row
            // is kept, and one holding 10 and 20 is not.
            var recResultsByFieldId = new Dictionary<int, RecognitionResult>();
            if (bookingTable.Rows.Any())
            {
                foreach (var column in bookingTable.Columns)
                {
                    if (column.FieldId > 0)
                    {
                        var linkedDataCells = column.LinkedDataCells;
                        var distinctValues = linkedDataCells.Select(c => c.InternalValue).Distinct().ToList();
                        if (distinctValues.Count() == 1)
                        {
                            // Two columns bound to the same field id would make Dictionary.Add
                            // throw ArgumentException.
                            recResultsByFieldId.Add(column.FieldId, column.LinkedDataCells.First().RecognitionResult);
                        }
                    }
                }
            }
            return recResultsByFieldId;
        }

        /// <summary>
        /// Gets for every DataCell of the LineItemDataColumn the validity states and returns them as dictionary
        /// </summary>
        /// <param name="bookingTable">the table from wchich to read</param>
        /// <returns>Dictionary fieldId -> ValidityContainer</returns>
        private static Dictionary<int, ValidityContainer> GetWorstValidityStates(LineItemDataTable bookingTable)
        {
            var worstValidity = new Dictionary<int, ValidityContainer>();
            foreach (var column in bookingTable.Columns) //all columns with dataCells for every line item
            {
                if (column.LinkedDataCells.Any()) //all DataCells of Line Items with recRes per Cell
                {
                    var worstState = ValidityStateCollector.GetWorstValidityState(column.LinkedDataCells.Select(c => c.Validity.State));
                    if (column.FieldId > 0)
                    {
                        var y = column.LinkedDataCells.First(c => c.Validity.State == worstState).Validity;
                        if (!worstValidity.ContainsKey(column.FieldId))
                        {
                            worstValidity.Add(column.FieldId, y);
                        }

                    }
                }
            }
            return worstValidity;
        }
    }
}
