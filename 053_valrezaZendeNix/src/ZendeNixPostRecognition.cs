/*
 * After recognition, fills empty MainJobNumber2 cells of line-item rows from their OrderNo and
 * DeliveryNoteNumber cells. This only happens in tables that have all three columns. Both source
 * values are normalized against a format string. If the results start with "PO" and "LO", they are
 * joined with a hyphen. Rows that already have a MainJobNumber2 keep it, and each value set is
 * written to the container's log. Any exception is logged by the class logger and swallowed, which
 * ends processing of the remaining tables.
 */
using System.Linq;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using Exception = System.Exception;

namespace valreza.ZendeNix
{
    /// <summary>
    /// Projekt spezifisches PostRecognition für Wünsche Group
    /// </summary>
    [Programmability("Projekt spezifisches PostRecognition für Wünsche Group", 999999)]
    public class ZendeNixPostRecognition : IPostRecognition
    {
        public void Process(RecognitionContainer container)
        {
            try
            {
                // Resolved inside the try block, so a resolution failure is logged rather than
                // thrown. The start and end entries use the text "ZendeNixPostProcessing".
                var logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();
                logService.WriteLog(container, "Start ZendeNixPostProcessing");
                var lineItemDataTables = container.RecognitionDocument.GetPossibleTables();
                if (lineItemDataTables.Any())
                {
                    foreach (var lineItemDataTable in lineItemDataTables)
                    {
                        // Columns are matched by internal name or name. A table missing any of the
                        // three is skipped entirely.
                        var orderNoColumn = lineItemDataTable.GetColumnByInternalNameOrName("OrderNo");
                        var deliveryNoteNumberColumn = lineItemDataTable.GetColumnByInternalNameOrName("DeliveryNoteNumber");
                        var mainJobNumberColumn2 = lineItemDataTable.GetColumnByInternalNameOrName("MainJobNumber2");
                        if (orderNoColumn != null && deliveryNoteNumberColumn != null && mainJobNumberColumn2 != null)
                        {
                            foreach (var lineItemDataRow in lineItemDataTable)
                            {
                                // GetOrCreateCell is called before the emptiness check, so a row
                                // without an order number is skipped only after its cell has been
                                // obtained.
                                var orderNoCell = lineItemDataRow.GetOrCreateCell(orderNoColumn);
                                if (orderNoCell.IsEmpty)
                                    continue;
                                var deliveryNoteCell = lineItemDataRow.GetOrCreateCell(deliveryNoteNumberColumn);
                                if (deliveryNoteCell.IsEmpty)
                                    continue;
                                var mainJobNumberCell2 = lineItemDataRow.GetOrCreateCell(mainJobNumberColumn2);
                                // Only an empty MainJobNumber2 is filled; existing values are
                                // never overwritten.
                                if (mainJobNumberCell2.IsEmpty)
                                {
                                    var convertedOrderNo = NormalizeOrderNO(orderNoCell);
                                    var convertedDeliveryNoteNumber = NormalizeCargeCode(deliveryNoteCell);
                                    // Both normalized values must be non-blank and carry their
                                    // prefix, which is compared case-sensitively. For example,
                                    // "PO123" and "LO456" produce "PO123-LO456", while "po123"
                                    // leaves the cell empty.
                                    if (!string.IsNullOrWhiteSpace(convertedOrderNo) && convertedOrderNo.StartsWith("PO")
                                        && !string.IsNullOrWhiteSpace(convertedDeliveryNoteNumber) && convertedDeliveryNoteNumber.StartsWith("LO"))
                                    {
                                        var newMainJobNumber2 = $"{convertedOrderNo}-{convertedDeliveryNoteNumber}";
                                        logService.WriteLog(container, $"Set '{newMainJobNumber2}' to MainJobNumber2 by OrderNo and DeliveryNoteNumber");
                                        mainJobNumberCell2.Set(newMainJobNumber2);
                                    }
                                }
                            }
                        }
                    }
                }
                logService.WriteLog(container, "End ZendeNixPostProcessing");
            }
            catch (Exception ex)
            {
                // Swallowed after logging, so the caller sees no failure and rows already set stay
                // set.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Normalizes the cell text against the format string; the result is what the "PO" prefix
        /// check above tests.
        /// </summary>
        private static string NormalizeOrderNO(LineItemDataCell orderNoCell)
        {
            return ToFormatNormalizationStep.NormalizeByFormat(orderNoCell.Text, "PO10070538");
        }

        /// <summary>
        /// Same normalization for the delivery note number, whose result must start with "LO".
        /// </summary>
        private static string NormalizeCargeCode(LineItemDataCell deliveryNoteNumberCell)
        {
            return ToFormatNormalizationStep.NormalizeByFormat(deliveryNoteNumberCell.Text, "LO10063079");
        }

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(ZendeNixPostRecognition));
    }
}
