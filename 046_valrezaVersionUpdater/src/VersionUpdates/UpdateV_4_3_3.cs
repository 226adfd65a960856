/*
 * Runs two SQL scripts, then fills in data in three passes. The first pass marks each archive
 * document as trained or not, based on its first file. The second rebuilds the field rows of every
 * doctype in a fixed order, using the Order extension as the sort key. The third registers every
 * statistic-ignored field for every supplier. Services come from Kernel.Instance.
 */
using System;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System.Collections.Generic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 3, 0, 0)]
    [VersionDescription("Trained auf Document Tabelle setzen")]
    public class UpdateV_4_3_3 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_3_3));

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_3);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_7);

            var documentService = Kernel.Instance.Get<IDocumentService>();
            var archives = documentService.GetAllArchiveIds();
            var fileService = Kernel.Instance.Get<IFileService>();
            var supplierService = Kernel.Instance.Get<ISupplierService>();

            foreach (var archiveId in archives)
            {
                // Errors are caught per archive, so a failing archive is logged and the loop moves
                // on. The update still reports success.
                try
                {
                    // Only the first file of an archive decides whether it counts as trained. An
                    // archive without files is left untouched.
                    var file = fileService.GetFilesByArchiveId(archiveId).FirstOrDefault();
                    if (file != null)
                    {
                        var trained = fileService.IsSomethingTrained(file);
                        documentService.SetTrained(archiveId, trained);
                        if (trained)
                        {
                            // Trained documents are also marked as extracted by machine, stored as
                            // the enum's name.
                            documentService.UpdateColumnValue(archiveId, "DocumentInputType", DocumentInputType.ExtractedByMachine.ToString());
                            var document = documentService.GetById(archiveId);
                            // A sender number is filled from the supplier only when the document
                            // has none, the document has a supplier id above zero and that supplier
                            // has a customer supplier number.
                            if (document != null && string.IsNullOrEmpty(document.SenderNumber))
                            {
                                if (document.SupplierId > 0)
                                {
                                    var supplier = supplierService.GetSupplier(document.SupplierId);
                                    if (supplier != null && !string.IsNullOrEmpty(supplier.CustomerSupplierNumber))
                                    {
                                        document.SenderNumber = supplier.CustomerSupplierNumber;
                                        documentService.Update(document);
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

            var docTypeService = Kernel.Instance.Get<IDoctypeService>();
            var dts = docTypeService.GetDoctypes();
            foreach (var dt in dts)
            {
                // The field list is read before the delete, because afterwards the doctype has no
                // field rows left to read.
                var fieldsForDoctype = docTypeService.GetDoctypeFields(dt.Id);

                // Delete All Fields
                docTypeService.DeleteAllDoctypeFieldsForDoctype(dt.Id);

                // Fields are sorted by GetOrderedIndex and reinserted in that order. The ten
                // listed invoice and amount fields come first, and the rest follow by id.
                var sortedFields = fieldsForDoctype.Select(c => c.FieldId).ToList().OrderBy(c => c.GetOrderedIndex());
                foreach (int field in sortedFields)
                {
                    docTypeService.InsertDoctypeField(new DoctypeField
                        {
                            DoctypeId = dt.Id,
                            FieldId = field
                        });
                }
            }

            var statisticService = Kernel.Instance.Get<IStatisticService>();
            var supplers = supplierService.GetSuppliers();
            var ignoringFields = Kernel.Instance.Get<IFieldService>().GetFields().Where(f => f.IgnoreForStatistic).ToList();
            foreach (var suppler in supplers)
            {
                var s = suppler;
                foreach (var ignoringField in ignoringFields)
                {
                    // Every pair of a supplier and a field flagged IgnoreForStatistic is
                    // registered. With S suppliers and F such fields that makes S times F calls,
                    // each passing -1 and true as they stand.
                    statisticService.AddIgnoringField(ignoringField.Id, s.Id, -1, true);
                }
            }

            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }

    public static class Order
    {
        /// <summary>
        /// Maps a field id to a sort key: the ten listed internal names get keys from -10 to -1,
        /// and any other field keeps its own id. Each call loads the field through the field
        /// service.
        /// </summary>
        public static int GetOrderedIndex(this int fieldId)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetField(fieldId);

            var pos = new List<string>{
                "InvoiceNumber",
                "InvoiceDate",
                "Gross", 
                "NetTotal", 
                "Net",
                "VAT",
                "Net2",
                "VAT2",
                "Net3",
                "VAT3" 
                };

            // After the reverse, InvoiceNumber sits at index 9 and VAT3 at index 0. That gives
            // keys of -10 for InvoiceNumber, -9 for InvoiceDate, -8 for Gross and so on up to -1
            // for VAT3. An ascending sort therefore keeps the written order, ahead of any field
            // with a non-negative id.
            pos.Reverse();

            foreach (var internalName in pos)
            {
                if (field.InternalName == internalName)
                    return ((pos.IndexOf(field.InternalName) + 1) * -1);
            }

            if (field.InternalName == "Gross")
                return -1;

            return fieldId;
        }
    }
}
