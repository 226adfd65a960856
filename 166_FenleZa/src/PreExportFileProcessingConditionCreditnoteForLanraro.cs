/*
 * Decides, before an export step runs, whether that step must be skipped. It returns true only
 * when the container's doctype is a credit note and the export step is a StandardCSVExportBase or
 * derives from it. The doctype check resolves IDoctypeService from the global Kernel and reads the
 * credit-note flag of the standard doctype. Any exception during the check is written to the
 * supplied log as an error, and the export then proceeds.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Doctypes;
using valreza.ImportExport.Conditions;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Workflow.Core;
using Ninject;

namespace FenleZa
{
    [Programmability("CSV Export nur durchführen wenn Dokumenttyp keine Gutschrift ist (FenleZa)")]
    public class PreExportFileProcessingConditionCreditnoteForLanraro : IPreExportFileProcessingCondition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessingConditionCreditnoteForLanraro));

        public bool MustSkipExport(Profile profile,
                                   DocumentContainer container,
                                   IPreExportFileProcessing exportFileProcessing,
                                   WriteLog writeLog)
        {
            // This is computed outside the try, so an exception here reaches the caller instead of
            // the error log.
            var className = exportFileProcessing.GetType().Name.ToLower();
            try
            {
                _log.InfoFormat("Check for: {0}", className);
                var result = IsDocumentACreditNote(container);
                if (result)
                {
                    // The as-cast yields null for any other export type, so credit notes are still
                    // exported by non-CSV steps.
                    var export = exportFileProcessing as StandardCSVExportBase;
                    if (export != null)
                    {
                        writeLog($"Export '{className}' wird nicht durchgeführt! ", "Info");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                writeLog(ex.Message, "Error");
            }

            // Reached for non-credit-note documents, for non-CSV exports and after a caught
            // exception; false lets the export run.
            writeLog($"Export '{className}' wird durchgeführt! ", "Info");
            return false;
        }

        private static bool IsDocumentACreditNote(
           DocumentContainer container)
        {
            var id = container.GetDoctypeId();

            // The service is resolved from the static Kernel instance on each call rather than
            // injected.
            var doctypeService = Kernel.Instance.Get<IDoctypeService>();
            Doctype doctype = doctypeService.GetDoctype(id);

            return doctype.StandardDoctype.IsCreditNote();
        }
    }
}
