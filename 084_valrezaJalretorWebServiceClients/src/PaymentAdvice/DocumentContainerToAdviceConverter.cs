/*
 * Builds an Advice request from a captured document. The header date, number and total are read
 * from fields that are looked up by internal name through an IFieldService taken from the Ninject
 * kernel. Each row of the "Avis Line Items" table becomes an AdviceItem with a debit/credit flag
 * and extra named fields. The profile supplies the advice and item type names, per client or
 * globally. When rows exist, their signed gross values are summed, compared with the header total
 * and then replace it.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorAdvice;
using valreza.Jalretor.WebServiceClients.TransactionExchange;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.ImportExport;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common;
using Ninject;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using ValueType = valreza.Jalretor.WebServiceClients.JalretorAdvice.ValueType;
using valreza.AF.Common.Parser;

namespace valreza.Jalretor.WebServiceClients.PaymentAdvice
{
    public class DocumentContainerToAdviceConverter : DocumentContainerConverterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerToAdviceConverter));

        public Advice Convert(Profile profile, DocumentContainer doc, string clientExternalNumber)
        {
            if (doc == null) throw new ArgumentNullException("documentContainer");

            string adviceType = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.JALRETOR_AdviceType, "AvisValreza", clientExternalNumber);
            string adviceItemType = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.JALRETOR_AdviceItemType, "AvisPosValreza", clientExternalNumber);
            // A blank advice type stops the conversion before any document field is read, while a
            // blank item type is passed on unchecked.
            if (string.IsNullOrWhiteSpace(adviceType))
            {
                throw new OperationCanceledException(ProfileCustomSettingConstants.JALRETOR_AdviceType + " must be set!");
            }

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            Advice advice = new Advice();
            bool incompletMarker = false;

            Field field;

            field = fieldService.GetFieldByInternalName("DocumentDate");
            advice.AdviceDate = ParserTools.GetFieldValueForExport<DateTime>(doc, field.Name);
            advice.AdviceDateSpecified = true;
            if (advice.AdviceDate == default(DateTime)) incompletMarker = true;

            field = fieldService.GetFieldByInternalName("DocumentNumber");
            var adviceNumberAsString = ParserTools.GetFieldValueForExport<string>(doc, field.Name);
            // The raw string is kept as it is and is sent unchanged as ZFAVISNUMMER further below.
            advice.AdviceNumber = GenericParser.InternalValueParser<int>(adviceNumberAsString.RemoveNonNumberChars());
            advice.AdviceNumberSpecified = true;
            if (advice.AdviceNumber == 0)
            {
                // When the captured number parses to 0, the advice date is formatted as a short
                // date in the current culture and its digits are used instead, so the result
                // depends on the thread culture. For example, 17.03.2024 would give 17032024. If
                // that also gives 0, 88888888 is used.
                advice.AdviceNumber = GenericParser.InternalValueParser<int>(advice.AdviceDate.ToString("d").RemoveNonNumberChars());
                if (advice.AdviceNumber == 0)
                {
                    advice.AdviceNumber = 88888888;
                    incompletMarker = true;
                }
            }

            field = fieldService.GetFieldByInternalName("TotalAvisGrossAfterCashDiscount");
            // This header total is only used for the comparison below when line items exist,
            // because it is then overwritten by their sum.
            advice.Amount = ParserTools.GetFieldValueForExport<decimal>(doc, field.Name);
            advice.AmountSpecified = true;
            if (advice.Amount == decimal.Zero) incompletMarker = true;
            advice.Type = adviceType;

            // Header-level extra fields carry the barcode and the advice number exactly as
            // captured.
            advice.AddedFieldTab = new AddedField[]
            {
                new AddedField{Name = "ZFBARCODE", Type = ValueType.String, TypeSpecified = true, StringValue = doc.Barcode},
                new AddedField{Name = "ZFAVISNUMMER", Type = ValueType.String, TypeSpecified = true, StringValue = adviceNumberAsString}
            };

            LineItemDataTable adviceLineItemTable = doc.GetTableByInternalName("Avis Line Items");
            List<AdviceItem> adviceItems = new List<AdviceItem>();
            // A missing table, null rows or an empty row list skip the whole item section, leaving
            // an empty item array and the header total unchanged.
            if (adviceLineItemTable != null && adviceLineItemTable.Rows != null && adviceLineItemTable.Rows.Any())
            {
                // Running signed sum of the row gross values, which later replaces the header
                // total.
                decimal amount = default(decimal);

                // The three line-item fields are looked up once here rather than once per row.
                Field internalInvoiceNumberField = fieldService.GetFieldByInternalName("InternalInvoiceNumber");
                Field avisPositionGrossAfterCashDiscountField =
                    fieldService.GetFieldByInternalName("AvisPositionGrossAfterCashDiscount");
                Field supplierRefIdField =
                    fieldService.GetFieldByInternalName("SupplierRefId");

                for (int rowIndex = 0; rowIndex < adviceLineItemTable.Rows.Count; rowIndex++)
                {
                    var row = adviceLineItemTable.Rows[rowIndex];

                    try
                    {
                        AdviceItem adviceItem = new AdviceItem();
                        // Item numbers are 1-based row positions. A row dropped by the catch below
                        // therefore leaves a gap in the numbering.
                        adviceItem.ItemNumber = (rowIndex + 1).ToString() ?? "";
                        int invoiceNumber = ParserTools.GetCellValue4Export<int>(row,
                            internalInvoiceNumberField.Name);
                        decimal gross =
                            ParserTools.GetCellValue4Export<decimal>(row, avisPositionGrossAfterCashDiscountField.Name);
                        amount += gross;
                        adviceItem.AmountSpecified = true;
                        // The amount is sent unsigned and the sign moves into DebitCredit. A gross
                        // value of -12.50 becomes Amount 12.50 with "S". Positive values get "H",
                        // and zero gets "S".
                        adviceItem.Amount = Math.Abs(gross);
                        adviceItem.Type = adviceItemType;
                        if (gross > decimal.Zero)
                            adviceItem.DebitCredit = "H";
                        else
                            adviceItem.DebitCredit = "S";

                        List<AddedField> addedFieldList = new List<AddedField>();
                        string debitorAsString = ParserTools.GetCellValue4Export<string>(row, supplierRefIdField.Name);
                        if (!String.IsNullOrWhiteSpace(debitorAsString))
                        {
                            // Leading and trailing 'D' characters are trimmed first, then 'K'
                            // characters, so "D4711" gives 4711. Any other non-digit text makes
                            // Parse throw and the row is dropped. ZFDEBITOR is only added when the
                            // cell is not blank.
                            int debitor = Int32.Parse(debitorAsString.Trim('D').Trim('K'));

                            addedFieldList.Add(new AddedField
                            {
                                Name = "ZFDEBITOR",
                                Type = ValueType.Integer,
                                TypeSpecified = true,
                                IntValue = debitor,
                                IntValueSpecified = true
                            });
                        }

                        addedFieldList.Add(new AddedField
                        {
                            Name = "ZFRGNRAR",
                            Type = ValueType.Integer,
                            TypeSpecified = true,
                            IntValue = invoiceNumber,
                            IntValueSpecified = true
                        });
                        addedFieldList.Add(new AddedField
                        {
                            Name = "ZFBARCODE",
                            Type = ValueType.String,
                            TypeSpecified = true,
                            StringValue = doc.Barcode
                        });

                        adviceItem.AddedFieldTab = addedFieldList.ToArray();
                        adviceItems.Add(adviceItem);
                    }
                    catch (Exception ex)
                    {
                        // Any failure in a row is logged and drops only that row. A gross value
                        // already added to the sum before the failure, for example when the
                        // debitor parse fails, stays in the total.
                        _log.Error(ex);
                        incompletMarker = true;
                    }
                }

                // The comparison uses a tolerance of 0.00999, just under one cent. A mismatch only
                // produces a warning and does not stop the conversion.
                if (!advice.Amount.IsSimilar(amount, 0.00999m))
                {
                    var warnMessage =
                        $"Beleg: {doc.Barcode}: Betrag der Avis-Positionen {amount} stimmt nicht mit der Gesamtsumme der Avis überein {advice.Amount}";
                    _log.WarnFormat(warnMessage);
                }
                
                // The header total becomes the signed item sum, so items of +50 and -20 give an
                // Amount of 30 even if a mismatch was logged.
                advice.Amount = amount;
            }
            else
            {
                incompletMarker = true;
            }

            // The array is always assigned, even when it is empty because there were no rows or
            // every row failed.
            advice.AdviceItemTab = adviceItems.ToArray();
            advice.Incomplete = false;
            advice.IncompleteSpecified = true;
            return advice;
        }
    }
}
