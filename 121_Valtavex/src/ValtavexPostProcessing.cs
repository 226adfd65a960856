/*
 * Copies the header-level invoice number and invoice date into table rows that leave them blank.
 * Process reads the document's final tables and looks up the InvoiceNumber and InvoiceDate fields
 * through the IFieldService resolved from the IoC kernel. It reads each field's final result once,
 * before looping. In every table that has both UserDefined1 and UserDefined2 columns, each row's
 * blank cell in those columns is filled from the matching header result. Any exception is logged
 * and ends processing of the remaining tables.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Linq;

namespace Valtavex
{
    [Programmability("Projekt spezifisches PostProcessing für Valtavex", 999999)]
    public class ValtavexPostProcessing : IPostProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValtavexPostProcessing));

        public void Process(RecognitionDocument document, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {

            try
            {
                var tables = document.GetFinalTables();
                // Returning early here means the field service is never resolved for a document
                // without tables.
                if (tables.Any() == false)
                    return;
                IFieldService fieldSvc = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var invoiceNoField = fieldSvc.GetFieldByInternalName("InvoiceNumber");
                var invoiceDateField = fieldSvc.GetFieldByInternalName("InvoiceDate");
                var invoiceNoResult = document.GetFinalResult(invoiceNoField);
                var invoiceDateResult = document.GetFinalResult(invoiceDateField);
                foreach (var item in tables)
                {
                    var columnDoc = item.GetColumnByInternalNameOrName("UserDefined1");
                    // A table is skipped unless both the document-number and date columns exist.
                    if (columnDoc == null)
                        continue;
                    var columnDate = item.GetColumnByInternalNameOrName("UserDefined2");
                    if (columnDate == null)
                        continue;
                    var colDoc = columnDoc.ColumnName;
                    var colDate = columnDate.ColumnName;
                    // For every row
                    foreach (var row in item)
                    {
                        var cellDoc = row.GetOrCreateCell(colDoc);
                        var cellDate = row.GetOrCreateCell(colDate);
                        // Only whitespace-empty cells are filled, using both the header result's
                        // text and its internal value. Existing cell values are never overwritten,
                        // and a null header result leaves the cell as it is.
                        if (string.IsNullOrWhiteSpace(cellDoc.Text) && invoiceNoResult != null)
                        {
                            cellDoc.Set(invoiceNoResult.Text, invoiceNoResult.InternalValue);
                        }
                        if (string.IsNullOrWhiteSpace(cellDate.Text) && invoiceDateResult != null)
                        {
                            cellDate.Set(invoiceDateResult.Text, invoiceDateResult.InternalValue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}
