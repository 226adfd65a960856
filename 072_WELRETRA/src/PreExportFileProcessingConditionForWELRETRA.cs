/*
 * Decides before each export plugin runs whether that plugin must skip the current document, so
 * cost invoices go only to Jalretor and trade invoices only to BTE or alexaexport. MustSkipExport
 * matches the plugin's lowercased type name against these names and asks IsDocumentACostInvoice
 * how to classify the document. That helper looks up the supplier reference in a client-specific
 * value list, obtained through the Ninject kernel, to find a GLN. Errors and unrecognised plugins
 * both let the export run.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.GLN;
using valreza.ImportExport.Conditions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Linq;


namespace WELRETRA
{
    /// <inheritdoc />
    [Programmability("Projekt spezifische Exportbedingungen für WELRETRA", priority: 999999)]
    public class PreExportFileProcessingConditionForWELRETRA : IPreExportFileProcessingCondition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessingConditionForWELRETRA));

        /// <inheritdoc />
        public bool MustSkipExport(Profile profile, DocumentContainer container, IPreExportFileProcessing exportFileProcessing, WriteLog writeLog)
        {
            // Computed before the try so the catch path and the final log can still name the
            // plugin; lowercasing makes the later substring checks case-insensitive.
            var exportPluginName = exportFileProcessing.GetType().Name.ToLower();

            // Any exception from the lookup or classification is logged and falls through to
            // return false, so a failure never blocks an export.
            try
            {
                // Projekt-Spezifische Export-Belegungen nach exportierender Software (Jalretor oder BTE)
                _log.InfoFormat("Check for: {0}", exportPluginName);

                // Decides the target system: a supplier without a usable location number makes
                // this a cost invoice, which goes to Jalretor; otherwise BTE/alexaexport receive
                // it.
                var isCostInvoice = IsDocumentACostInvoice(container);

                if (isCostInvoice)
                {
                    // Costing Rechnung
                    if (exportPluginName.Contains("jalretor"))
                    {
                        writeLog.Invoke("Diamnt-Export wird durchgeführt!", "Info");
                        return false;
                    }

                    // Matching is by substring anywhere in the type name, e.g. a class named
                    // BTEExportPlugin becomes "bteexportplugin" and matches "bte".
                    if (exportPluginName.Contains("bte") || exportPluginName.Contains("alexaexport"))
                    {
                        writeLog.Invoke("BTE-Export wird nicht durchgeführt!", "Info");
                        return true;
                    }
                }
                else
                {
                    // Handelsrechnung
                    if (exportPluginName.Contains("jalretor"))
                    {
                        writeLog.Invoke("Diamnt-Export wird nicht durchgeführt!", "Info");
                        return true;
                    }

                    if (exportPluginName.Contains("bte") || exportPluginName.Contains("alexaexport"))
                    {
                        writeLog.Invoke("BTE-Export wird durchgeführt!", "Info");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                writeLog(e.Message, "Error");
            }

            // Reached when the plugin name matches none of the known targets, or after an
            // exception.
            writeLog($"Export {exportPluginName} wird durchgeführt! ", "Info");

            return false;
        }

        private static bool IsDocumentACostInvoice(DocumentContainer container)
        {
            var supplierRefIdField = container.GetResultByInternalName("SupplierRefId");
            var supplierRefId = supplierRefIdField.Text;
            var glnNumber = "";
            if (!string.IsNullOrWhiteSpace(supplierRefId))
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                // The lookup is scoped to the document's client; only the first returned value is
                // used.
                var gLnValues = valueListService.GetColumnValuesFromValueList(supplierRefId, "Key", "KreditorGlnNummer", "GLN", container.Header.ClientId);
                if (gLnValues.Count > 0)
                {
                    // A null first entry becomes an empty string rather than "null".
                    glnNumber = gLnValues.ElementAt(0)?.ToString() ?? "";
                }
            }

            // The parser also runs on the empty default, so documents without a supplier reference
            // are judged by the same check below.
            glnNumber = new GLNFormatParser().Parse(glnNumber);

            // A blank result and GLNFormatParser.EmptyGLN both count as no usable location number.
            if (string.IsNullOrWhiteSpace(glnNumber) || glnNumber == GLNFormatParser.EmptyGLN)
            {
                return true;
            }

            return false;
        }
    }
}
