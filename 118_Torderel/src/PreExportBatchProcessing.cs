/*
 * Runs for each document before export and, for invoice-type documents, writes booking rows
 * through the accounting record service; the platform's normal export is suppressed on every path.
 * Advice notes, delivery notes and order confirmations return without writing anything, as does
 * any document that is not one of the four invoice types. For invoices it optionally calls the DMS
 * export first, then builds a data table keyed by the upper-cased document id and inserts it with
 * the profile's tax advisor number.
 */
using System;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Torderel.Torderel.Repositories;
using Torderel.Torderel.Services;

namespace Torderel
{
    /// <summary>
    /// Exportiert DMS Eigenschaften/Schlagworte aud den Mandanten/WorkflowDokument
    /// </summary>
    [Programmability("Torderel Export (DMS/Rechnungswesen)", 999999)]
    public class PreExportBatchProcessing : IPreExportFileProcessing
    {
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // Assigned first so that every return, including the early ones below, leaves the
            // normal export skipped; an out parameter must be set before any return.
            skipNormalExport = true;
            // A direct cast, so anything other than a DocumentContainer throws
            // InvalidCastException here, before any doctype check runs.
            var container = (DocumentContainer)documentContainer;
            // This list is checked before the invoice list, so a document that matches it returns
            // here even if it would also match an invoice type.
            var isValidDocType = DoctypeHelper.IsOfDoctype(container, "Zahlungsavis", "Lastschriftavis", "Lieferschein", "Auftragsbestätigung");
            if (isValidDocType) return;
            isValidDocType = DoctypeHelper.IsOfDoctype(container, "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift");
            if (!isValidDocType) return;

            // The bindings must be replaced before the service is resolved further down, and
            // before the export helper runs in case it resolves them too.
            IoC_Kernel.Kernel.Instance.Rebind<IAccountingRecordService>().To<AccountingRecordService>();
            IoC_Kernel.Kernel.Instance.Rebind<IAccountingRecordRepository>().To<AccountingRecordRepository>();

            var torderelExport = new TorderelExport();
            ////Diese Methode erstellt Buchungsdaten und wenn das EinstellungsFlag gesetzt ist wird eine Beleglink Datei auf das PDF und die Dokumente erstellt.
            bool isBeleglinkExportNeeded = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_BELEGLINK, false);
            if (isBeleglinkExportNeeded)
            {
                torderelExport.CreateTorderelExportForDms(documentContainer as DocumentContainer, directoryName, profile.Id);

            }     
            // The upper-cased document id is the key handed to ExportAsDataTable for the rows of
            // this document.
            var key = container.Header.DocumentId.ToString().ToUpper();
            var table = torderelExport.ExportAsDataTable(container, profile, key);
            // A fixed fallback number is used when the profile does not define the advisor
            // setting.
            var beraternummer = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Torderel_TaxBerater, "123456");

            var accountingRecordService = IoC_Kernel.Kernel.Instance.Get<IAccountingRecordService>();
            accountingRecordService.InsertBookingItems(table, beraternummer);
        }
    }
}
