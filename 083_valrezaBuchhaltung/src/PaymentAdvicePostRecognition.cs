/*
 * On payment and direct-debit advices, fills the after-cash-discount amount of each line item
 * whose cell recognition left without an OCR link. This applies to candidate tables named "Avis
 * Line Items" that have the gross, discount and after-discount columns. Each such row gets an OCR
 * link built from its discount and gross cells, and a value of gross minus discount minus the
 * optional delkredere. Exceptions are logged and swallowed, so the caller continues.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Buchhaltung
{
    [Programmability("Zahlungsavisspezifische Erkennung (IPostRecognition)", 999999)]
    public class PaymentAdvicePostRecognition : ProgrammabilityBase, IPostRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PaymentAdvicePostRecognition));

        public void Process(RecognitionContainer container)
        {
            try
            {
                // Other document types leave the container untouched.
                if (!DoctypeHelper.IsOfDoctype(container.RecognitionDocument, new[] { "Zahlungsavis", "Lastschriftavis" }))
                    return;

                var possibleTables = container.RecognitionDocument.GetPossibleTables();
                if (possibleTables.Any())
                {
                    foreach (var possibleTable in possibleTables)
                    {
                        var columnAvisPositionGrossAfterCashDiscount = possibleTable.GetColumnByInternalNameOrName("AvisPositionGrossAfterCashDiscount");
                        var columnAvisPositionGrossBeforeCashDiscount = possibleTable.GetColumnByInternalNameOrName("AvisPositionGrossBeforeCashDiscount");
                        var columnAvisPositionCashDiscount = possibleTable.GetColumnByInternalNameOrName("AvisPositionCashDiscount");
                        var columnAvisPositionDelkredere = possibleTable.GetColumnByInternalNameOrName("AvisPositionDelkredere");


                        foreach (var possibleTableRow in possibleTable)
                        {
                            // All three amount columns and this exact table name are required; the
                            // delkredere column is optional. Tables that fail these checks are
                            // iterated but not changed.
                            if (columnAvisPositionGrossAfterCashDiscount != null && columnAvisPositionGrossBeforeCashDiscount != null && columnAvisPositionCashDiscount != null&&possibleTable.TableName=="Avis Line Items")
                            {
                                var cellLinkedOCr = possibleTableRow.GetOrCreateCell(columnAvisPositionGrossAfterCashDiscount.ColumnName);
                                // Rows whose target cell already has an OCR link keep their
                                // recognized value and are not recalculated.
                                if (cellLinkedOCr.LinkedOcrItem != null)
                                    continue;

                                var cellGross = possibleTableRow.GetOrCreateCell(columnAvisPositionGrossBeforeCashDiscount.ColumnName);
                                var cellDiscount = possibleTableRow.GetOrCreateCell(columnAvisPositionCashDiscount.ColumnName);
                                var cellDelkredere = columnAvisPositionDelkredere != null ? possibleTableRow.GetOrCreateCell(columnAvisPositionDelkredere.ColumnName) : null;

                                // The as decimal? cast turns a missing or non-decimal value into
                                // null instead of throwing.
                                var ogGross = cellGross.InternalValue as decimal?;
                                var ogDiscount = cellDiscount.InternalValue as decimal?;
                                var ogDelkredere = cellDelkredere?.InternalValue as decimal?;

                                try
                                {
                                    // If a discount item was located, the target cell is linked to
                                    // the discount item connected with the gross item. Otherwise
                                    // it gets a clone of the gross item, so the result points at a
                                    // region on the page. With neither, the link stays unset.
                                    if (cellDiscount.LinkedOcrItem != null)
                                    {
                                        var item = cellDiscount.LinkedOcrItem.ConnectItems(cellGross.LinkedOcrItem).FirstOrDefault();
                                        cellLinkedOCr.LinkedOcrItem = item;
                                    }
                                    else
                                    {
                                        if (cellGross.LinkedOcrItem != null)
                                        {
                                            cellLinkedOCr.LinkedOcrItem = cellGross.LinkedOcrItem.Clone(false);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A linking failure is only logged; the amount below is still
                                    // computed and set.
                                    _log.Error(ex);
                                }

                                // Null-lifted arithmetic: a null gross makes the result null,
                                // while a null discount or delkredere is simply not subtracted.
                                // Example: gross 100, discount 2, delkredere 1 gives 97; gross 100
                                // with no discount gives 100.
                                decimal? netto = ogGross;
                                if (ogDiscount != null)
                                {
                                    netto = netto - ogDiscount.Value;
                                }
                                if (ogDelkredere != null)
                                {
                                    netto = netto - ogDelkredere.Value;
                                }
                                cellLinkedOCr.Set(netto);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here stops work on the remaining rows and tables of this document,
                // but it is logged rather than thrown to the caller.
                _log.Error(e);
            }
        }
    }
}
