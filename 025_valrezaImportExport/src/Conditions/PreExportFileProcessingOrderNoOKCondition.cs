/*
 * Tells standard exports to skip a document when the order-number check fails, and writes an info
 * entry when it does. Other export types let the export run, and so does any exception.
 */
using System;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.ImportExport.DocumentContainerExport.StandardExport;

namespace valreza.ImportExport.Conditions
{
    [Programmability("CSV Export nicht durchführen wenn Bestellabgleich fehlgeschlagen ist", 999999)]
    public class PreExportFileProcessingOrderNoOKCondition : IPreExportFileProcessingCondition
    {
        public bool MustSkipExport(Profile profile, DocumentContainer container, IPreExportFileProcessing exportFileProcessing, WriteLog writeLog)
        {
            try
            {
                // The is test also matches deeper subclasses of StandardExportBase.
                if (exportFileProcessing is StandardExportBase)
                {
                    ValidityCheckHelper.IsOrderNoCheckSuccessful(container, out var auftragAbgleichText, out var success);
                    if (!success)
                    {
                        writeLog("Dokument wird nicht per CSV exportiert! (Bestellabgleich fehlgeschlagen)", "Info");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception message goes to writeLog, and control falls through to return
                // false.
                writeLog(e.Message, "Error");
            }

            return false;
        }
    }
}
