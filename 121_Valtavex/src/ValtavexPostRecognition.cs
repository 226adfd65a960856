/*
 * Cleans up the table rows of a recognized document before later steps use them. For every row of
 * every possible table that has both UserDefined1 and UserDefined2 columns, the UserDefined1 text
 * is passed through ValtavexNormalisation, with the UserDefined2 cell as its date. For supplier
 * numbers "10004" and "10005", TotalPrice is also recomputed from TotalPriceGross and Discount on
 * tables named "Invoice Line Items". For "10005", Discount values are also made non-negative.
 * Errors are logged, and an error in the outer block stops all remaining rows and tables.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Linq;

namespace Valtavex
{
    [Programmability("Projekt spezifisches PostRecognition für Valtavex", 999999)]
    public class ValtavexPostRecognition : IPostRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValtavexPostRecognition));
        public void Process(RecognitionContainer container)
        {
            try
            {
                var tables = container.RecognitionDocument.GetPossibleTables();
                if (tables.Any() == false)
                    return;
                // Check if our rule applies
                var supplierNo = container.Supplier.CustomerSupplierNumber;
                // Suppliers are matched by exact string comparison of the customer supplier
                // number.
                var isInvoiceUp = supplierNo == "10002";
                var isPrickenReevesInvoice = supplierNo == "10004";
                var isPrickenReevesCreditNote = supplierNo == "10005";
                // A single instance is reused for every row; Normalize keeps no state between
                // calls.
                var norm = new ValtavexNormalisation();
                // For every table
                foreach (var item in tables)
                {
                    var columnDoc = item.GetColumnByInternalNameOrName("UserDefined1");
                    var columnDate = item.GetColumnByInternalNameOrName("UserDefined2");    // Invoice Date             
                    var columnTotal = item.GetColumnByInternalNameOrName("UserDefined10");
                    var columnDoc1 = item.GetColumnByInternalNameOrName("UserDefined1");
                    var costField = item.GetColumnByInternalNameOrName("TotalPrice");
                    var priceGrossField = item.GetColumnByInternalNameOrName("TotalPriceGross");
                    var discountColumn = item.GetColumnByInternalNameOrName("Discount");
                    // For every row
                    foreach (var row in item)
                    {
                        // Voucher Norm
                        if (columnDate != null && columnDoc != null)
                        {
                            // Try to normalize the document number
                            var cellDoc1 = row.GetOrCreateCell(columnDoc.ColumnName);
                            var cellDate = row.GetOrCreateCell(columnDate.ColumnName);
                            // An InternalValue that is not a DateTime becomes null, so Normalize
                            // falls back to the current year for bare 7- or 8-character numbers.
                            var belegnummer = norm.Normalize(cellDoc1.Text, cellDate.InternalValue as DateTime?);
                            // The cell is written only when normalization changed the text, so
                            // unchanged cells are left untouched.
                            if (cellDoc1.Text != belegnummer)
                            {
                                cellDoc1.Set(belegnummer);
                            }
                        }
                        if (isPrickenReevesInvoice || isPrickenReevesCreditNote)
                        {                                                       
                            // Recomputing the cost needs all three columns and the exact table
                            // name.
                            if (costField != null && priceGrossField != null && discountColumn != null && item.TableName == "Invoice Line Items")
                            {
                                var cellCost = row.GetOrCreateCell(costField.ColumnName);

                                var cellPriceGross = row.GetOrCreateCell(priceGrossField.ColumnName);
                                var cellDiscount = row.GetOrCreateCell(discountColumn.ColumnName);
                                // "as decimal?" yields null for non-decimal values. A null gross
                                // makes every cost below null, because nullable arithmetic
                                // propagates null.
                                var valueP = cellPriceGross.InternalValue as decimal?;
                                var valueD = cellDiscount.InternalValue as decimal?;
                                // The cost cell's OCR link becomes the first item from connecting
                                // the discount's and the gross's linked items. If the discount has
                                // no link, the cost cell gets a clone of the gross item instead.
                                try
                                {
                                    //Build single Linkteditem for KO-Management, WatchComponent and Anomalies                                    
                                    if (cellDiscount.LinkedOcrItem != null)
                                    {
                                        var newLinkedItem = cellDiscount.LinkedOcrItem.ConnectItems(new[] { cellPriceGross.LinkedOcrItem }).FirstOrDefault();                                        
                                        cellCost.LinkedOcrItem = newLinkedItem;
                                    }
                                    else if (cellPriceGross.LinkedOcrItem != null)
                                    {
                                        cellCost.LinkedOcrItem = cellPriceGross.LinkedOcrItem.Clone(false);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // The error is only logged, so a linking failure does not skip
                                    // the value calculation below.
                                    _log.Error(e);
                                }

                                // Gross 100 with discount -5 gives 105 for an invoice ("10004")
                                // but 95 for a credit note ("10005"), whose discount sign is
                                // ignored. Gross 100 with discount 5 gives 95 for both.
                                if (valueD.HasValue)
                                {
                                    if (isPrickenReevesInvoice)
                                        cellCost.Set(valueP - valueD.Value);
                                    else
                                        cellCost.Set(valueP - Math.Abs(valueD.Value));

                                }
                                else
                                {
                                    // With no decimal discount, the cost equals the gross, or null
                                    // if the gross is null.
                                    cellCost.Set(valueP);
                                }
                            }
                            // This runs regardless of the table name or the other columns, so
                            // discounts in any table with a Discount column become non-negative.
                            // The credit-note cost above already used Math.Abs, so running this
                            // afterwards does not change it.
                            if (isPrickenReevesCreditNote)
                            {                                
                                if (discountColumn != null)
                                {
                                    var cellDiscount = row.GetOrCreateCell(discountColumn.ColumnName);                                    
                                    var valueD = cellDiscount.InternalValue as decimal?;
                                    if (valueD.HasValue)
                                    {
                                        valueD = Math.Abs(valueD.Value);
                                        cellDiscount.Set(valueD);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Rows already changed before the exception keep their new values.
                _log.Error(e);
            }
        }
    }
}
