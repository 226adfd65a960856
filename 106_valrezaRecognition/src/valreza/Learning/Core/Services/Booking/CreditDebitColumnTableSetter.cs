/*
 * Sets a debit/credit sign column on recognized line-item tables and normalizes their amounts, and
 * inverts amount signs on whole documents. Run gathers every candidate table, works out whether
 * the document type counts as debit and whether its total looks negative, then passes these to the
 * private Run. That overload makes sure each table has a sign column, writes the same sign key
 * into every row, and hands the table to NormalizeAmountToNonNegativeValues. That step flips
 * negative amounts to positive and swaps the sign key where needed. InvertAllAmounts and
 * InvertTablesIfRequired are a separate path that negates amount values on a DocumentContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.Learning.Core.Services.Booking
{
    public class CreditDebitColumnTableSetter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreditDebitColumnTableSetter));

        public void Run(RecognitionContainer container)
        {
            var doc = container.RecognitionDocument;
            var profile = container.Profile;


            // When the container has no profile, it is loaded by the document's profile id,
            // because the profile decides which tables are relevant later on.
            if (profile == null)
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                profile = profileService.GetById(doc.ProfileId);
            }

            // Each entry of PossibleDataTables holds several tables; they are flattened into one
            // list before processing.
            var tables = doc.PossibleDataTables.Values.ToList();

            if (!tables.Any())
            {
                return;
            }

            var lineItemTables = new List<LineItemDataTable>();

            foreach (var table in tables)
            {
                foreach (var lineItemTable in table)
                {
                    lineItemTables.Add(lineItemTable);
                }
            }

            if (!lineItemTables.Any())
            {
                return;
            }

            var isDebit = UseIncomingDocumentAsDebit(doc);
            var documentTotalIsNegative = IsDocumentTotalIsNegative(doc);

            Run(lineItemTables, isDebit, profile, documentTotalIsNegative);
        }

        private static bool IsDocumentTotalIsNegative(RecognitionDocument containerRecognitionDocument)
        {
            try
            {
                // For each total the candidate with the lowest priority index is used, because
                // OrderBy sorts ascending.
                var grossResult = containerRecognitionDocument.GetPossibleResults("Gross").OrderBy(x => x.RecognitionSource.GetPrioIndex()).FirstOrDefault();
                var netTotalResult = containerRecognitionDocument.GetPossibleResults("NetTotal").OrderBy(x => x.RecognitionSource.GetPrioIndex()).FirstOrDefault();
                // A minus sign anywhere in the text of either chosen total counts as negative, so
                // "-12,50" as gross makes this true even if the net total is positive.
                var documentTotalIsNegative = grossResult?.Text.Contains("-") == true || netTotalResult?.Text.Contains("-") == true;
                return documentTotalIsNegative;
            }
            catch (Exception e)
            {
                _log.Error(e);
                // Any failure while reading the totals is logged and treated as a non-negative
                // total.
                return false;
            }
        }


        private static bool UseIncomingDocumentAsDebit(RecognitionContainer container)
        {
            var doc = container.RecognitionDocument;
            return UseIncomingDocumentAsDebit(doc);
        }

        private static bool UseIncomingDocumentAsDebit(RecognitionDocument recognitionDocument)
        {
            var possibleDocumentTypes = recognitionDocument.GetPossibleDoctypeIds();
            int docTypeId;

            // A single candidate doctype is taken directly; with none or several, the document's
            // own doctype id decides.
            if (possibleDocumentTypes.Count == 1)
            {
                docTypeId = possibleDocumentTypes.Single();
            }
            else
            {
                docTypeId = recognitionDocument.GetDoctypeId();
            }


            var isCreditNote = false;

            // An id of zero or less skips the doctype lookup, so the document is treated as not
            // debit.
            if (docTypeId > 0)
            {
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                var doctype = doctypeService.GetDoctype(docTypeId);
                isCreditNote = UseIncomingDoctypeAsDebit(doctype);
            }

            return isCreditNote;
        }

        public static bool UseIncomingDoctypeAsDebit(valreza.Learning.Domain.Entities.Doctypes.Doctype doctype)
        {
            // A null doctype yields false instead of throwing, because of the null-conditional and
            // the comparison with true.
            var res = doctype?.StandardDoctype.IncomingDocumentAsDebit() == true;
            return res;
        }

        public static bool UseIncomingDoctypeAsCredit(valreza.Learning.Domain.Entities.Doctypes.Doctype doctype)
        {
            var res = doctype?.StandardDoctype.IncomingDocumentAsCredit() == true;
            return res;
        }

        private static void Run(List<LineItemDataTable> lineItemDataTables, bool isDebit, Learning.Domain.Entities.Profiles.Profile profile, bool documentTotalIsNegative)
        {
            if (!lineItemDataTables.Any())
            {
                return;
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var creditDebitField = fieldService.GetFieldByInternalName("DebitAndCreditSign");

            // Without a DebitAndCreditSign field definition there are no sign keys to write, so no
            // table is touched.
            if (creditDebitField == null)
            {
                return;
            }



            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            // The sign keys come from the field's first value list; a field with no value list ids
            // makes First throw.
            var cache = valueListService.CreateDatabaseSearchCache(creditDebitField.ValueListIds.First(), false);

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var relevantTables = profileService.GetRelevantTablesForProfile(profile);
            var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();


            foreach (var table in relevantTables)
            {
                // Types and their fields are loaded here so that the SelectMany over table.Types
                // below finds the field definitions.
                lineItemService.LoadTypes(table);

                foreach (var type in table.Types)
                {
                    if (!type.AreColumnsFilled)
                    {
                        lineItemService.LoadFields(type);
                    }
                }
            }


            var valbeNorlientId = Learning.Domain.Entities.Addresses.Clients.Client.ValbeNorlientId;
            // Both keys are looked up once and reused for every table and row; by the call below,
            // "H" goes in as habenKey and "S" as sollKey.
            var key = cache.GetEntryByKey("H", valbeNorlientId, null);
            var key2 = cache.GetEntryByKey("S", valbeNorlientId, null);


            foreach (var lineItemDataTable in lineItemDataTables)
            {
                var creditDebitColumn = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
                // A table without the sign column gets one built from the matching field
                // definition of its profile table, if one exists; otherwise the table is skipped.
                if (creditDebitColumn == null)
                {
                    var table = relevantTables.SingleOrDefault(x => x.Id == lineItemDataTable.TableId);
                    if (table != null)
                    {
                        // The first field in the table's types with this internal name is used.
                        var lineItemType = table.Types.SelectMany(c => c.Fields).FirstOrDefault(x => x.Value.InternalName == "DebitAndCreditSign").Value;

                        if (lineItemType != null)
                        {
                            lineItemDataTable.Columns.Add(lineItemType.Name, lineItemType.InternalName, lineItemType.FieldTypes.Select(x => x.InternalName), lineItemType.Id);
                            creditDebitColumn = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
                        }
                    }
                }

                if (creditDebitColumn != null)
                {
                    // Computed once per table from the table and the document total, and passed on
                    // to decide whether sign keys are swapped.
                    var switchSollHaben = Workflow.Core.Util.UseAmountSignForCreditDebitHelper.UseAmountSignForCreditDebit(lineItemDataTable, documentTotalIsNegative);
                    foreach (var row in lineItemDataTable.Rows)
                    {
                        // Every row gets the same key: sollKey ("S") for a debit doctype, habenKey
                        // ("H") otherwise.
                        var internalValueToSet = GetInternalValueToSet(isDebit, key, key2);
                        var cell = row.GetOrCreateCell(creditDebitColumn);
                        cell.Set(internalValueToSet);
                        cell.RecognitionSource = RecognitionSource.Internal;
                    }

                    NormalizeAmountToNonNegativeValues(lineItemDataTable, key2, key, creditDebitColumn, switchSollHaben);
                }
            }
        }

        /// <summary>
        /// Makes each row's amounts non-negative and swaps the row's sign key between the two keys
        /// where required. A swap happens when exactly one of switchSollHaben and "row is negative"
        /// holds, because a negative row under switchSollHaben is skipped by the continue below.
        /// </summary>
        private static void NormalizeAmountToNonNegativeValues(LineItemDataTable lineItemDataTable, IValueRow sollKey, IValueRow habenKey, LineItemDataColumn creditDebitColumn, bool switchSollHaben = false)
        {
            int negative = -1;
            foreach (var row in lineItemDataTable.Rows)
            {
                try
                {
                    var creditDebitColumnForAmountSign = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
                    if (creditDebitColumnForAmountSign != null)
                    {
                        // The row's sign is judged by the helper before any cell is changed, so
                        // the flip loop below does not affect it.
                        var isNegative = Workflow.Core.Util.UseAmountSignForCreditDebitHelper.IsDecimalValuePositive(row) == false;
                        if (isNegative)
                        {
                            //convert to positive
                            foreach (var cell in row.LinkedDataCells)
                            {
                                if (cell.InternalValue is decimal decimalValue && decimalValue < 0)
                                {
                                    // Multiplying by -1 turns, for example, -5.00 into 5.00; the
                                    // cell gets both its formatted text and its decimal value.
                                    var invert = decimalValue * negative;
                                    var newValue = invert.ToStringByDefaultFormat();
                                    _log.Info($"Change Amount {cell.Text} to {newValue}");

                                    cell.Set(newValue, invert);
                                }
                            }

                            if (switchSollHaben)
                            {
                                continue;
                            }
                        }

                        if (switchSollHaben || isNegative)
                        {
                            var userCell = row.GetOrCreateCell(creditDebitColumn);

                            // A cell whose value is not an IValueRow makes the Key access below
                            // throw, and the catch logs it and moves on to the next row.
                            var iValueRow = userCell.InternalValue as IValueRow;
                            IValueRow valueToSet;

                            if (iValueRow.Key == sollKey.Key)
                            {
                                valueToSet = habenKey;
                            }
                            else if (iValueRow.Key == habenKey.Key)
                            {
                                valueToSet = sollKey;
                            }
                            else
                            {
                                // Values other than the two known keys are left unchanged.
                                continue;
                            }
                            _log.Info($"Change CreditDebitColumn: {userCell.InternalValue} to {valueToSet}");
                            userCell.Set(valueToSet);
                            userCell.RecognitionSource = RecognitionSource.Internal;

                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are caught per row, so one failing row does not stop the rest of the
                    // table.
                    _log.Error(e);
                }
            }
        }

        /// <summary>
        /// Picks sollKey when isCreditNote is true and habenKey otherwise; the private Run passes
        /// its debit flag as isCreditNote.
        /// </summary>
        public static IValueRow GetInternalValueToSet(bool isCreditNote, IValueRow habenKey, IValueRow sollKey)
        {
            IValueRow internalValueToSet;
            if (isCreditNote)
            {
                internalValueToSet = sollKey;
            }
            else
            {
                internalValueToSet = habenKey;
            }
            return internalValueToSet;
        }

        public static void InvertAllAmounts(DocumentContainer container, bool toPositive = true)
        {
            // Top-level fields are negated unconditionally, while tables are only negated when
            // their sums call for it.
            foreach (var documentField in container.FieldCollection.Values)
            {
                InvertIfIsAmountResult(documentField);
            }

            InvertTablesIfRequired(container, toPositive);
        }

        public static void InvertTablesIfRequired(DocumentContainer container, bool toPositive = true)
        {
            foreach (var lineItemDataTable in container.LineItemData.Values)
            {
                // A table without any of these columns is skipped.
                var amountColumn = lineItemDataTable.GetColumnByInternalNameOfField("PostingGross", "PostingNet", "TotalPrice", "TotalPriceGross");
                if (amountColumn == null)
                {
                    continue;
                }

                // For toPositive, rows of -10 and -5 give a total of -15, so every amount cell in
                // the table is negated to 10 and 5.
                var tableTotal = lineItemDataTable.GetSumForColumnByName(amountColumn.ColumnName);

                var positive = lineItemDataTable.GetSumForColumn(amountColumn.ColumnName, true);
                var hasRowsWithNegativeAmounts = false;
                if (toPositive)
                {
                    hasRowsWithNegativeAmounts = tableTotal < 0 || positive < 0;
                }
                else
                {
                    hasRowsWithNegativeAmounts = tableTotal > 0 || positive > 0;
                }

                // When the condition holds, all amount cells in the table are negated, including
                // those that were already of the target sign.
                if (hasRowsWithNegativeAmounts)
                {
                    foreach (var row in lineItemDataTable.Rows)
                    {
                        foreach (var cell in row.LinkedDataCells)
                        {
                            InvertIfIsAmountResult(cell);
                        }
                    }
                }
            }
        }

        private static void InvertIfIsAmountResult(ISimpleRecognitionResult result)
        {
            try
            {
                // Tax rates are excluded even though they count as amount results, so their sign
                // never changes.
                if (result.IsAmountResult() && !InternalNameFieldMapper.IsTaxRate(result.InternalNameOfField))
                {
                    if (result.InternalValue is decimal positiveVal)
                    {
                        // Negates whatever sign the value has; despite the variable name, a
                        // negative value becomes positive.
                        var negativeVal = positiveVal * decimal.MinusOne;


                        valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug($"Invert {result.InternalNameOfField} set {positiveVal} to {negativeVal}");
                        result.Set(negativeVal);
                    }
                    else if (result.InternalValue != null)
                    {
                        // Null values are ignored silently; other non-decimal values are only
                        // logged and keep their value.
                        _log.Warn($"{result.InternalNameOfField} is no decimal: {result.InternalValue}");
                    }
                }
                else
                {
                    //Do not modify non-amounts
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}
