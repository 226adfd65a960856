/*
 * Decides whether an export step must be skipped, based on the container's result with internal
 * name UserDefined1. MustSkipExport returns true when that result's Text is anything other than
 * "Lieferantenrechnung" and the export step is a StandardCSVExportBase or derived from it. Every
 * other export type proceeds. Any exception raised during the check is logged as an error, and the
 * export then goes ahead.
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

namespace FenleZa
{
    [Programmability("CSV Export nur durchführen wenn Lieferantenrechung (FenleZa)")]
    public class PreExportFileProcessingConditionForLanraro : IPreExportFileProcessingCondition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessingConditionForLanraro));

        public bool MustSkipExport(Profile profile,
                                   DocumentContainer container,
                                   IPreExportFileProcessing exportFileProcessing,
                                   WriteLog writeLog)
        {
            var className = exportFileProcessing.GetType().Name.ToLower();
            try
            {
                _log.InfoFormat("Check for: {0}", className);
                var result = IsDocumentACostInvoice(container);
                if (result)
                {
                    // Yields null for non-CSV export types, which then fall through to the proceed
                    // path.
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
                // Only the message is logged; execution falls through and returns false, so the
                // export is not skipped.
                writeLog(ex.Message, "Error");
            }

            writeLog($"Export '{className}' wird durchgeführt! ", "Info");
            return false;
        }

        /// <summary>
        /// Returns true when the text differs from the literal. For example, "Lieferantenrechnung"
        /// gives false and the export runs, while any other value gives true and the CSV export is
        /// skipped.
        /// </summary>
        private static bool IsDocumentACostInvoice(DocumentContainer container)
        {
            var texts = container.GetResultByInternalName("UserDefined1");
            return texts.Text != "Lieferantenrechnung";
        }
    }
}
