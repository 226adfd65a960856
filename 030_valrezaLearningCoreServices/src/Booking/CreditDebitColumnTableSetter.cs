/*
 * Fills a debit/credit sign column in a recognized document's line item tables and brings signed
 * amounts into line with it, and separately flips the sign of amounts in a document container.
 * Run(container) resolves the profile, decides from the doctype whether rows get the "S" or the
 * "H" value-list row, and checks whether the top-priority gross or net total text has a minus. The
 * private Run then adds the sign column where missing, fills every row and hands each table to
 * NormalizeAmountToNonNegativeValues. UpdateAmounts picks a direction from the "Gross" field and
 * calls InvertAllAmounts or InvertTablesIfRequired, which share InvertIfIsAmountResult for
 * negating single decimal values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;

namespace valreza.Learning.Core.Services.Booking
{
    public class CreditDebitColumnTableSetter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreditDebitColumnTableSetter));

        /// <summary>
        /// Entry point: without possible data tables nothing is touched, and the profile from the
        /// container is used unless it is null, in which case it is fetched by the document's
        /// ProfileId.
        /// </summary>
        public void Run(RecognitionContainer container)
        {
            RecognitionDocument document = container.RecognitionDocument;
            Profile profile = container.Profile;

            if (profile == null)
            {
                var profileService = Kernel.Instance.Get<IProfileService>();
                profile = profileService.GetById(document.ProfileId);
            }

            List<LineItemDataTable> possibleDataTables = document.GetPossibleDataTables();
            if (!possibleDataTables.Any())
            {
                return;
            }

            // Both flags are worked out once per document and apply to every table handed on.
            bool setDebit = UseIncomingDocumentAsDebit(document);
            bool documentTotalIsNegative = IsDocumentTotalIsNegative(document, profile);
            Run(possibleDataTables, setDebit, profile, documentTotalIsNegative);
        }

        /// <summary>
        /// Picks the highest-priority recognition result for "Gross" and for "NetTotal", ordered by
        /// the profile's source priority list or the default order, and reports true if either text
        /// contains a minus. A missing result counts as not negative; any exception is logged and
        /// yields false.
        /// </summary>
        private static bool IsDocumentTotalIsNegative(RecognitionDocument containerRecognitionDocument, Profile profile)
        {
            try
            {
                string[] orderedRecognitionSourcesByPriority = profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());
                RecognitionResult recognitionResultNet = containerRecognitionDocument.GetPossibleResults("Gross")
                    .OrderBy(x => x.RecognitionSource.GetPrioIndex(orderedRecognitionSourcesByPriority))
                    .FirstOrDefault();

                RecognitionResult recognitionResultTotal = containerRecognitionDocument.GetPossibleResults("NetTotal")
                     .OrderBy(x => x.RecognitionSource.GetPrioIndex(orderedRecognitionSourcesByPriority))
                    .FirstOrDefault();

                return recognitionResultNet?.Text.Contains("-") == true || recognitionResultTotal?.Text.Contains("-") == true;

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        static bool UseIncomingDocumentAsDebit(RecognitionContainer container)
        {
            RecognitionDocument document = container.RecognitionDocument;
            return UseIncomingDocumentAsDebit(document);
        }

        /// <summary>
        /// Uses the only possible doctype id when exactly one exists, otherwise the document's own
        /// doctype id; an id of zero or less skips the doctype lookup and gives false.
        /// </summary>
        static bool UseIncomingDocumentAsDebit(RecognitionDocument recognitionDocument)
        {
            var posibleDoctypeIds = recognitionDocument.GetPossibleDoctypeIds();
            var doctypeId = posibleDoctypeIds.Count == 1 ? posibleDoctypeIds.Single() : recognitionDocument.GetDoctypeId();

            bool setDebit = false;
            if (doctypeId > 0)
            {
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                var doctype = doctypeService.GetDoctype(doctypeId);

                setDebit = UseIncomingDoctypeAsDebit(doctype);
            }

            return setDebit;
        }

        /// <summary>
        /// A null doctype gives false rather than throwing; the credit variant below works the same
        /// way.
        /// </summary>
        public static bool UseIncomingDoctypeAsDebit(Doctype doctype)
        {
            return doctype?.StandardDoctype.IncomingDocumentAsDebit() == true;
        }

        public static bool UseIncomingDoctypeAsCredit(Doctype doctype)
        {
            return doctype?.StandardDoctype.IncomingDocumentAsCredit() == true;
        }

        /// <summary>
        /// Adds and fills the sign column for each data table. It returns early without tables or
        /// when no field has the internal name "DebitAndCreditSign"; that field's first value list
        /// backs the cache the "H" and "S" rows are read from.
        /// </summary>
        private static void Run(List<LineItemDataTable> lineItemDataTables, bool isDebit, Profile profile, bool documentTotalIsNegative)
        {
            if (!lineItemDataTables.Any())
            {
                return;
            }

            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
            Field sollOrHabenField = fieldService.GetFieldByInternalName("DebitAndCreditSign");

            if (sollOrHabenField == null)
            {
                return;
            }

            IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
            IDatabaseSearchCache databaseSearchCache = valueListService.CreateDatabaseSearchCache(sollOrHabenField.ValueListIds.First());

            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            List<LineItemTable> tables = profileService.GetRelevantTablesForProfile(profile);

            ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
            // Types and, where not yet filled, their fields are loaded up front because the
            // missing-column lookup below searches the fields of these tables.
            foreach (LineItemTable lineItemTable in tables)
            {
                lineItemService.LoadTypes(lineItemTable);
                foreach (LineItemType t in lineItemTable.Types)
                {
                    if (t.AreColumnsFilled == false)
                    {
                        lineItemService.LoadFields(t);
                    }
                }
            }

            int clientId = Client.ValbeNorlientId;
            // The "H" row is held as sollKey and the "S" row as habenKey; the normalizing step
            // swaps between exactly these two.
            IValueRow sollKey = databaseSearchCache.GetEntryByKey("H", clientId);
            IValueRow habenKey = databaseSearchCache.GetEntryByKey("S", clientId);

            foreach (LineItemDataTable lineItemDataTable in lineItemDataTables)
            {
                // A table without the sign column gets one built from the matching field of the
                // profile table with the same id; if no such table or field exists, the table is
                // left unchanged.
                LineItemDataColumn columnByInternalNameOrName = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
                if (columnByInternalNameOrName == null)
                {
                    // SingleOrDefault throws if two profile tables share an id, and that exception
                    // is not caught here.
                    LineItemTable lineItemTable = tables.SingleOrDefault(x => x.Id == lineItemDataTable.TableId);
                    if (lineItemTable != null)
                    {
                        Field fieldToAddAsColumn = lineItemTable.Types.SelectMany(c => c.Fields)
                            .FirstOrDefault(x => x.Value.InternalName == "DebitAndCreditSign").Value;
                        if (fieldToAddAsColumn != null)
                        {
                            lineItemDataTable.Columns.Add(fieldToAddAsColumn.Name, fieldToAddAsColumn.InternalName,
                                fieldToAddAsColumn.FieldTypes.Select(x => x.InternalName), fieldToAddAsColumn.Id);
                            columnByInternalNameOrName = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
                        }
                    }
                }

                if (columnByInternalNameOrName != null)
                {
                    // Computed from the table before any amount in it is negated below.
                    bool switchSollHaben = UseAmountSignForCreditDebitHelper.UseAmountSignForCreditDebit(lineItemDataTable, documentTotalIsNegative);

                    foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
                    {
                        // Every row first gets the same value, overwriting any recognized one:
                        // tracing the argument order, isDebit true yields the "S" row and false
                        // the "H" row.
                        IValueRow valueToSet = GetInternalValueToSet(isDebit, sollKey, habenKey);
                        LineItemDataCell cell = lineItemDataRow.GetOrCreateCell(columnByInternalNameOrName);
                        cell.Set(valueToSet);
                        cell.RecognitionSource = RecognitionSource.GrammaticallyProofed;
                    }

                    NormalizeAmountToNonNegativeValues(lineItemDataTable, sollKey, habenKey, columnByInternalNameOrName, switchSollHaben);
                }
            }
        }

        /// <summary>
        /// Makes the negative decimal cells of each row the helper reports as not positive into
        /// positive ones and swaps the row's sign cell between the "H" and "S" rows. With
        /// switchSollHaben false only those rows are swapped; with it true, positive rows are
        /// swapped and negated rows keep their sign. Example: a row at -10 marked "H" becomes 10
        /// marked "S" when switchSollHaben is false, and 10 still marked "H" when it is true.
        /// </summary>
        private static void NormalizeAmountToNonNegativeValues(LineItemDataTable lineItemDataTable, IValueRow sollKey, IValueRow habenKey, LineItemDataColumn creditDebitColumn, bool switchSollHaben = false)
        {
            const int changeValue = -1;
            foreach (var lineItemDataRow in lineItemDataTable.Rows)
            {
                try
                {
                    var creditDebitCell = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
                    if (creditDebitCell != null)
                    {
                        var isPositive = UseAmountSignForCreditDebitHelper.IsDecimalValuePositive(lineItemDataRow);
                        if (isPositive == false)
                        {
                            foreach (var lineItemDataCell in lineItemDataRow.LinkedDataCells)
                            {
                                // Only cells holding a negative decimal are changed; text and sign
                                // values stay.
                                if (lineItemDataCell.InternalValue is decimal dec && dec < 0)
                                {
                                    var convertedValue = dec * changeValue;
                                    var convertedValueString = convertedValue.ToStringByDefaultFormat();
                                    _log.Info($"Change Amount {lineItemDataCell.Text} to {convertedValueString}");
                                    lineItemDataCell.Set(convertedValueString, convertedValue);
                                }
                            }

                            if (switchSollHaben)
                            {
                                continue;
                            }
                        }

                        if (switchSollHaben || isPositive == false)
                        {
                            var cell = lineItemDataRow.GetOrCreateCell(creditDebitColumn);
                            var actualCreditDebitValue = cell.InternalValue as IValueRow;
                            IValueRow newValue;
                            // A sign value matching neither key is left alone; a cell whose value
                            // is not an IValueRow throws, which the catch below logs before moving
                            // on to the next row.
                            if (actualCreditDebitValue.Key == sollKey.Key)
                            {
                                newValue = habenKey;
                            }
                            else if (actualCreditDebitValue.Key == habenKey.Key)
                            {
                                newValue = sollKey;
                            }
                            else
                            {
                                continue;
                            }
                            _log.Info($"Change CreditDebitColumn: {cell.InternalValue} to {newValue}");
                            cell.Set(newValue);
                            cell.RecognitionSource = RecognitionSource.GrammaticallyProofed;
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
        /// Returns the third argument when the flag is true and the second otherwise; Run passes
        /// the "H" row second and the "S" row third.
        /// </summary>
        public static IValueRow GetInternalValueToSet(bool isCreditNote, IValueRow habenKey, IValueRow sollKey)
        {
            return isCreditNote ? sollKey : habenKey;
        }

        /// <summary>
        /// Negates every amount among the container's header fields unconditionally, then lets
        /// InvertTablesIfRequired decide for each table from its sum.
        /// </summary>
        public static void InvertAllAmounts(DocumentContainer container, bool toPositive = true, bool useDebitAndCreditSign = true)
        {
            foreach (var documentField in container.FieldCollection.Values)
            {
                InvertIfIsAmountResult(documentField);
            }

            InvertTablesIfRequired(container, toPositive, useDebitAndCreditSign);
        }

        /// <summary>
        /// Tables without a posting gross, posting net, total price or gross total price column are
        /// skipped. If the found column's sum has the wrong sign for the wanted direction, every
        /// amount cell in every row of that table is negated. Example: rows -5 and -3 sum to -8, so
        /// with toPositive they become 5 and 3; a sum of zero never triggers inversion.
        /// </summary>
        public static void InvertTablesIfRequired(DocumentContainer container, bool toPositive = true, bool useDebitAndCreditSign = true)
        {
            foreach (LineItemDataTable lineItemDataTable in container.LineItemData.Values)
            {
                LineItemDataColumn column = lineItemDataTable.GetColumnByInternalNameOfField(new[] { "PostingGross", "PostingNet", "TotalPrice", "TotalPriceGross" });

                if (column != null)
                {
                    decimal sumForColumnByName = lineItemDataTable.GetSumForColumnByName(column.ColumnName, useDebitAndCreditSign);
                    bool needInversion = false;
                    if (toPositive)
                    {
                        needInversion = sumForColumnByName < 0;
                    }
                    else
                    {
                        needInversion = sumForColumnByName > 0;
                    }

                    if (needInversion)
                    {
                        foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
                        {
                            foreach (LineItemDataCell lineItemDataCell in lineItemDataRow.LinkedDataCells)
                            {
                                InvertIfIsAmountResult(lineItemDataCell);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Negates decimal values of amount results, skipping tax-rate fields; a non-decimal value
        /// is logged as a warning and left as it is, and exceptions are logged rather than thrown.
        /// </summary>
        private static void InvertIfIsAmountResult(ISimpleRecognitionResult result)
        {
            decimal value = new decimal();

            try
            {
                if (result.IsAmountResult() && !InternalNameFieldMapper.IsTaxRate(result.InternalNameOfField))
                {
                    if (result.InternalValue != null)
                    {
                        if (result.InternalValue is decimal)
                        {
                            value = (decimal)result.InternalValue;

                            decimal newValue = value * -1M;

                            DebugCTTools.WriteLine4Debug($"Invert {result.InternalNameOfField} set {value} to {newValue}", true);
                            result.Set(newValue);
                        }
                        else
                        {
                            _log.Warn($"{result.InternalNameOfField} is no decimal: {result.InternalValue}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }


        /// <summary>
        /// Direction comes from the "Gross" header field: if it already has the wanted sign, or is
        /// missing or not a decimal, only the tables are checked; otherwise all amounts are
        /// negated. setToPositive wins when both flags are set, and with neither set nothing
        /// happens. Table sums are taken without the debit/credit sign here.
        /// </summary>
        public static void UpdateAmounts(DocumentContainer container, bool setToPositive, bool setToNegative)
        {
            bool useDebitAndCreditSign = false;

            if (setToPositive)
            {
                var field = container.GetFieldByInternalName("Gross");
                var value = field?.InternalValue;
                
                if (value is decimal && (decimal)value < 0)
                {
                    _log.InfoFormatOrConsole("Set Amounts to positive values");
                    InvertAllAmounts(container, true, useDebitAndCreditSign);
                }
                else
                {
                    _log.InfoFormatOrConsole("Amounts already positive value");
                    InvertTablesIfRequired(container, true, useDebitAndCreditSign);
                }

            }
            else if (setToNegative)
            {
                var field = container.GetFieldByInternalName("Gross");
                var value = field?.InternalValue;
                if (value is decimal && (decimal)value > 0)
                {
                    _log.InfoFormatOrConsole("Set Amounts to negative values");
                    InvertAllAmounts(container, false, useDebitAndCreditSign);
                }
                else
                {
                    _log.InfoFormatOrConsole("Amounts already negative value");
                    InvertTablesIfRequired(container, false, useDebitAndCreditSign);
                }
            }
        }


        public static void UpdateAmountsToNegative(DocumentContainer container)
        {
            UpdateAmounts(container, false, true);
        }

        public static void UpdateAmountsToPositive(DocumentContainer container)
        {
            UpdateAmounts(container, true, false);
        }
    }
}
