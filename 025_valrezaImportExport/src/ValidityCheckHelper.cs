/*
 * Decides whether the delivery-note, order-number and formal checks of a document passed,
 * returning the verdict both as return value and as out parameter together with a text to show.
 * The delivery-note and order-number checks share one routine that looks at document-level status
 * fields first and then at per-row columns of the invoice line-item table, moving on only while
 * the verdict is still negative. Status values count as OK when either check-status mapper accepts
 * them, and OK flags are parsed as booleans. When a check fails and no text was found, a fixed
 * German warning or a translation key takes its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Core;

namespace valreza.ImportExport
{
    using AF.Common.Converter;
    using Learning.Domain.Entities.Recognition.LineItems;
    using Translation;

    public class ValidityCheckHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (ValidityCheckHelper));

        /// <summary>
        /// The same verdict is given as out parameter and return value; the four constants name the
        /// fields and columns the shared routine reads.
        /// </summary>
        public static bool IsDeliveryNoteCheckSuccessful(DocumentContainer doc, out string deliveryCheckText, out bool isDeliveryCheckSuccessful)
        {
            const string internalNameForOkField = "DeliveryNoteNumberOK";
            const string internalNameForCheckTextField = "DeliveryCheckText";
            const string internalNameForFieldValue = "DeliveryNoteNumber";
            const string internalNameForCheckStatus = "DeliveryCheckStatus";
            GetStatusAndTextForDatabaseCheckResult(doc, internalNameForFieldValue, internalNameForOkField,
                                                   internalNameForCheckTextField, internalNameForCheckStatus,
                                                   out isDeliveryCheckSuccessful, out deliveryCheckText);
            // A passed check may keep an empty text; only a failed one gets the fixed warning.
            if (!isDeliveryCheckSuccessful && string.IsNullOrWhiteSpace(deliveryCheckText))
            {
                deliveryCheckText = "Achtung: Lieferscheinabgleich konnte NICHT durchgeführt werden!";
            }
            _log.InfoFormat("IsDeliveryNoteCheckSuccessful({0}): {1}", isDeliveryCheckSuccessful, deliveryCheckText);
            return isDeliveryCheckSuccessful;
        }

        /// <summary>
        /// Same flow as the delivery-note check, reading the order-number fields instead.
        /// </summary>
        public static bool IsOrderNoCheckSuccessful(DocumentContainer doc, out string orderNoCheckText, out bool isOrderNoCheckSuccessful)
        {
            const string internalNameForOkField = "OrderNoOK";
            const string internalNameForCheckTextField = "OrderCheckText";
            const string internalNameForFieldValue = "OrderNo";
            const string internalNameForCheckStatus = "OrderCheckStatus";
            GetStatusAndTextForDatabaseCheckResult(doc, internalNameForFieldValue, internalNameForOkField,
                                                   internalNameForCheckTextField, internalNameForCheckStatus,
                                                   out isOrderNoCheckSuccessful, out orderNoCheckText);
            if (!isOrderNoCheckSuccessful && string.IsNullOrWhiteSpace(orderNoCheckText))
            {
                orderNoCheckText = "Achtung: Bestellabgleich konnte NICHT durchgeführt werden!";
            }
            _log.InfoFormat("IsOrderNoCheckSuccessful({0}): {1}", isOrderNoCheckSuccessful, orderNoCheckText);

            return isOrderNoCheckSuccessful;
        }

        public static void GetStatusAndTextForDatabaseCheckResult(DocumentContainer doc, string internalNameForFieldValue, string internalNameForOkField,
            string internalNameForCheckTextField, string internalNameForCheckStatus, out bool isCheckSuccessful,
            out string checkTextResult)
        {
            // The outputs start as failed and empty, and keep whatever was set so far if a later
            // step throws, since the catch only logs.
            checkTextResult = "";
            isCheckSuccessful = false;
            try
            {
                DocumentField checkStatusField = doc.GetResultByInternalName(internalNameForCheckStatus);
                // A present status field decides alone: if its value is not OK, the OK field is
                // not consulted at all.
                if (checkStatusField != null)
                {
                    if (IsStatusOK(checkStatusField.InternalValue))
                    {
                        _log.InfoFormat("Document is safe by CheckStatus: {0}", checkStatusField);
                        isCheckSuccessful = true;
                    }
                }
                else
                {
                    DocumentField okField = doc.GetResultByInternalName(internalNameForOkField);
                    if (okField != null)
                    {
                        if (BooleanConverter.ToBoolean(okField.Text))
                        {
                            _log.InfoFormat("Document is safe by OkField: {0}", okField);
                            isCheckSuccessful = true;
                        }
                    }
                }

                // Text precedence: the check-text field first, then the validation message of the
                // value field; either may still be replaced by the row summary below.
                DocumentField checkTextResultField = doc.GetResultByInternalName(internalNameForCheckTextField);
                if (checkTextResultField != null)
                {
                    if (string.IsNullOrWhiteSpace(checkTextResult)) checkTextResult = checkTextResultField.Text;
                }

                DocumentField fieldValue = doc.GetResultByInternalName(internalNameForFieldValue);
                if (fieldValue != null)
                {
                    if (string.IsNullOrWhiteSpace(checkTextResult)) checkTextResult = fieldValue.Validity.Message;
                }

                if (isCheckSuccessful == false)
                {
                    _log.InfoFormat("Check Status by Positions");
                    LineItemDataTable inv3 = doc.GetTableByInternalName("Invoice Line Items");
                    // Row checks run only when the document-level fields gave no success and the
                    // table has rows.
                    if (inv3 != null && inv3.Rows.Count > 0)
                    {
                        // The table definition from the line-item service supplies the row types
                        // used to pick out data rows.
                        ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
                        LineItemTable lineItemTable = lineItemService.GetTable(inv3.TableName);
                        LineItemDataColumn statusColumn = inv3.GetColumnByInternalNameOrName(internalNameForCheckStatus);
                        if (statusColumn != null)
                        {
                            var messages = new Dictionary<string, string>();
                            bool hasFaults = false;
                            foreach (LineItemDataRow row in inv3)
                            {
                                // Rows whose type is known and not "Data" are skipped; rows with
                                // no matching type are checked.
                                var lineItemType = lineItemTable.Types.FirstOrDefault(x => x.Id == row.LineItemTypeId);
                                if (lineItemType != null && lineItemType.InternalName != "Data") continue;
                                bool statusOk = false;
                                LineItemDataCell cell = row.GetCellByColumn(statusColumn);
                                // A row with a blank or non-OK status cell counts as a fault.
                                // Distinct non-blank validation messages are collected, keyed by
                                // their text so duplicates appear once.
                                if (cell != null && !string.IsNullOrWhiteSpace(cell.Text))
                                {
                                    if (IsStatusOK(cell.InternalValue))
                                    {
                                        statusOk = true;
                                    }
                                    if (!string.IsNullOrWhiteSpace(cell.Validity.Message))
                                    {
                                        if (!messages.ContainsKey(cell.Validity.Message)) messages.Add(cell.Validity.Message, cell.Validity.Message);
                                    }
                                }
                                if (statusOk == false)
                                {
                                    hasFaults = true;
                                }
                            }
                            var messageBuilder = new StringBuilder();
                            foreach (var message in messages)
                            {
                                messageBuilder.AppendLine(message.Key);
                            }
                            // If every checked row is fine, or all rows were skipped, there are no
                            // faults and the check passes.
                            isCheckSuccessful = hasFaults == false;
                            if (isCheckSuccessful)
                            {
                                _log.InfoFormat("Document is safe by StatusColumn: {0}", statusColumn);
                            }
                            string checkTextResultPos = messageBuilder.ToString();
                            // The row messages replace the text when none was found yet, on
                            // success, or when there are two or more distinct messages. For
                            // example, a single message on a failed check keeps an existing
                            // check-text field's text, while on success the text becomes the row
                            // messages, which may be empty.
                            if (string.IsNullOrWhiteSpace(checkTextResult) || isCheckSuccessful || messages.Count > 1)
                            {
                                checkTextResult = checkTextResultPos;
                            }
                        }
                        else
                        {
                            // Without a status column the verdict stays failed and the OK column
                            // is tried next.
                            _log.ErrorFormat("Statuscolumn: '{0}' not found!", internalNameForCheckStatus);
                        }
                        // Runs after a failed or missing status-column check, with the same row,
                        // message and text rules but parsing the OK cell as a boolean.
                        if (isCheckSuccessful == false)
                        {
                            LineItemDataColumn okColumn = inv3.GetColumnByInternalNameOrName(internalNameForOkField);
                            if (okColumn != null)
                            {
                                _log.InfoFormat("Check Status by Positions");
                                var messages = new Dictionary<string, string>();
                                bool hasFaults = false;
                                foreach (LineItemDataRow row in inv3)
                                {
                                    var lineItemType = lineItemTable.Types.FirstOrDefault(x => x.Id == row.LineItemTypeId);
                                    if (lineItemType != null && lineItemType.InternalName != "Data") continue;
                                    bool okStatus = false;
                                    LineItemDataCell cell = row.GetCellByColumn(okColumn);
                                    if (cell != null && !string.IsNullOrWhiteSpace(cell.Text))
                                    {
                                        if (BooleanConverter.ToBoolean(cell.Text))
                                        {
                                            okStatus = true;
                                        }
                                        if (!string.IsNullOrWhiteSpace(cell.Validity.Message))
                                        {
                                            if (!messages.ContainsKey(cell.Validity.Message)) messages.Add(cell.Validity.Message, cell.Validity.Message);
                                        }
                                    }
                                    if (okStatus == false)
                                    {
                                        hasFaults = true;
                                    }
                                }
                                var messageBuilder = new StringBuilder();
                                foreach (var message in messages)
                                {
                                    messageBuilder.AppendLine(message.Key);
                                }
                                // Same outcome rule as for the status column: no faulty data row
                                // means success.
                                isCheckSuccessful = hasFaults == false;
                                if (isCheckSuccessful)
                                {
                                    _log.InfoFormat("Document is safe by OkColumn: {0}", okColumn);
                                }
                                string checkTextResultPos = messageBuilder.ToString();
                                if (string.IsNullOrWhiteSpace(checkTextResult) || isCheckSuccessful || messages.Count > 1)
                                {
                                    checkTextResult = checkTextResultPos;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        private static bool IsStatusOK(object internalValue)
        {
            // IValueRow values are compared by their Key; anything else by its string form, with
            // null becoming an empty string.
            var internalValueString = internalValue is IValueRow ? ((IValueRow)internalValue).Key : internalValue?.ToString() ?? "";
            return InternalNameCheckStatusMapper.IsOK(internalValueString) == true || InternalNameSimpleCheckStatusMapper.IsOK(internalValueString) == true;
        }

        /// <summary>
        /// Reads either the FormalCheckStatus and FormalCheckText fields or, when useFormalCheck is
        /// false, the UStG14 and UStG14_Text fields; fields with other internal names are ignored.
        /// </summary>
        public static bool IsFormalCheckSuccessful(DocumentContainer doc, bool useFormalCheck, out string formalCheckText, out bool isFormalCheckSuccessful)
        {
            formalCheckText = "";
            isFormalCheckSuccessful = false;
            // A later FormalCheckStatus field overwrites an earlier verdict, whereas any UStG14
            // field reading true makes the result true.
            foreach (DocumentField result in doc.FieldCollection.Values)
            {
                if (useFormalCheck)
                {
                    switch (result.InternalNameOfField)
                    {
                        case "FormalCheckStatus":
                            // Only the exact text FORMALCHECK_OK passes; the comparison is ordinal
                            // and case-sensitive.
                            isFormalCheckSuccessful = result.Text.Equals("FORMALCHECK_OK");
                            break;
                        case "FormalCheckText":
                            formalCheckText = result.Text;
                            break;
                    }
                }
                else
                {
                    switch (result.InternalNameOfField)
                    {
                        case "UStG14":
                            if (BooleanConverter.ToBoolean(result.Text))
                                isFormalCheckSuccessful = true;
                            
                            break;
                        case "UStG14_Text":
                            formalCheckText = result.Text;
                            break;
                    }
                }
            }

            // The fallback text is a translation key chosen by the mode that was checked.
            if (!isFormalCheckSuccessful && string.IsNullOrWhiteSpace(formalCheckText))
                formalCheckText = useFormalCheck
                                      ? TranslationKeys.Formale_Pruefung_nicht_durchgefuehrt
                                      : TranslationKeys.P14_Nicht_durchgefuehrt;

            return isFormalCheckSuccessful;
        }
    }
}
