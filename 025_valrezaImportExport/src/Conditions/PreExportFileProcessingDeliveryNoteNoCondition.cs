/*
 * Tells standard exports to skip a document whose delivery-note check failed, unless its delivery
 * note numbers still look sound. The helper's result is trusted first. Next the DeliveryNoteNumber
 * column of the Invoice Line Items table is inspected. Only when no row there has a number does
 * the code fall back to the header fields DeliveryNoteNumber and DeliveryNoteNumberOK. Errors are
 * logged, and the export then runs.
 */
using System;
using valreza.AF.Common.Converter;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.ImportExport.DocumentContainerExport.StandardExport;

namespace valreza.ImportExport.Conditions
{
    [Programmability("CSV Export nicht durchführen wenn Lieferabgleich fehlgeschlagen ist", 999999)]
    public class PreExportFileProcessingDeliveryNoteNoCondition : IPreExportFileProcessingCondition
    {
        public bool MustSkipExport(Profile profile, DocumentContainer container, IPreExportFileProcessing exportFileProcessing, WriteLog writeLog)
        {
            try
            {
                // Export types other than StandardExportBase and its subclasses are never skipped
                // here.
                if (exportFileProcessing is StandardExportBase)
                {
                    ValidityCheckHelper.IsDeliveryNoteCheckSuccessful(container, out var lieferAbgleichText, out var success);
                    if (success) return false;

                    bool hasLieferscheinnummer = false;
                    bool hasLieferscheinnummerUndNichtValide = true;
                    // This ends true only when the table has rows and every visited row's cell is
                    // safe. An unsafe row sets it false and stops the loop.
                    bool atLeastTwoLSNIsProvided = false;

                    var ersatztabelle = container.GetTableByInternalName("Invoice Line Items");
                    if (ersatztabelle != null)
                    {
                        var ersatzcolumn = ersatztabelle.GetColumnByInternalNameOrName("DeliveryNoteNumber");
                        if (ersatzcolumn != null)
                        {
                            foreach (var row1 in ersatztabelle.Rows)
                            {
                                var cell = row1.GetCellByColumn(ersatzcolumn);

                                // Set before the validity check, so a filled but unsafe cell still
                                // counts as a number being present.
                                if (!string.IsNullOrWhiteSpace(cell.Text))
                                {
                                    hasLieferscheinnummer = true;
                                }

                                if (!cell.Validity.IsSafe())
                                {
                                    hasLieferscheinnummerUndNichtValide = false;
                                    atLeastTwoLSNIsProvided = false;
                                    break;
                                }

                                atLeastTwoLSNIsProvided = true;
                            }
                        }
                    }

                    // Example: a safe row '4711' followed by an unsafe blank row gives a number
                    // present but not all rows safe, so the export is skipped. Two safe rows with
                    // one number let it run.
                    if (hasLieferscheinnummer)
                    {
                        return !atLeastTwoLSNIsProvided;
                    }

                    // Without any line-item number, a missing or blank header number skips the
                    // export with no log entry.
                    var INTERNALNAME_Lieferscheinnummer = container.GetResultByInternalName("DeliveryNoteNumber");

                    var hatLieferscheinnummer = INTERNALNAME_Lieferscheinnummer != null && !string.IsNullOrWhiteSpace(INTERNALNAME_Lieferscheinnummer.Text);
                    if (!hatLieferscheinnummer) return true;

                    var INTERNALNAME_Lieferscheinnummer_valide = container.GetResultByInternalName("DeliveryNoteNumberOK");
                    // A missing DeliveryNoteNumberOK field is treated like a false value.
                    var lieferscheinnummer_valide = INTERNALNAME_Lieferscheinnummer_valide != null && BooleanConverter.ToBoolean(INTERNALNAME_Lieferscheinnummer_valide.Text);
                    if (!lieferscheinnummer_valide)
                    {
                        writeLog("Dokument wird nicht per CSV exportiert! (Lieferabgleich fehlgeschlagen)", "Info");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception message goes to writeLog, and the method then returns false.
                writeLog(e.Message, "Error");
            }

            return false;
        }
    }
}
