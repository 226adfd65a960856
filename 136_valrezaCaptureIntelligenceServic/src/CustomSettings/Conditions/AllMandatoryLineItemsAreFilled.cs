/*
 * Validates that an OCR-template line item table is complete and that every mandatory field in its
 * data rows holds text. The checks run in a fixed order: table source, presence of rows, totals,
 * doctype validity, then the per-cell mandatory check, and the first failure logs an error and
 * returns false. Whether a field is mandatory is decided per field, doctype and table by the
 * completion field behaviour service. On success it logs the checked field names and marks line
 * items as the booking table to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.Translation;
namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Pflichtfelder in Einzelpositionen befüllt", "", CustomSettingControlType.Basic,
        "Einzelpositionen sind vollständig und alle Pflichtfelder sind befüllt")]
    public class AllMandatoryLineItemsAreFilled : LineItemConditionBase
    {
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            MessagePrefix = "Einzelpositionen Pflichtfelder:";

            LineItemDataTable tableData;

            // When the data table cannot be obtained the inherited helper is relied on for
            // logging, and this method just returns false.
            if (!GetLineItemDataTable(container, out tableData))
                return false;

            // Tables from any other recognition source are rejected, even if filled.
            if (tableData.RecognitionSource != RecognitionSource.OcrTemplate)
            {
                WriteLog(Constants.Positionstabelle_falsche_Quelle, "Error");
                return false;
            }

            if (tableData.Rows.Count == 0)
            {
                WriteLog(Constants.Positionsdatentabelle_keine_Zeilen, "Error");
                return false;
            }

            var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var table = lineItemService.GetTable(tableData.TableId);

            // The table fails only when both pairs disagree: net total against summed item prices
            // and gross against summed gross prices. One matching pair is enough to continue.
            if (!IsTableSumEqual(tableData, "NetTotal", "TotalPrice") &&
                !IsTableSumEqual(tableData, "Gross", "TotalPriceGross"))
            {
                // Both branches log the same message; the only difference is whether an automation
                // result and resolve action are attached.
                if (HideDocumentIssueClassInLog)
                {
                    WriteLog(TranslationKeys.Betraege_Tabelle_nicht_vollstaendig, new[] { table.DisplayName },
                        LogEntry.LogEntryLevel.Error); 
                }
                else
                {
                    WriteLog(TranslationKeys.Betraege_Tabelle_nicht_vollstaendig, new[] { table.DisplayName },
                         LogEntry.LogEntryLevel.Error, AutomationResult.TU, ResolveAction.TU_PosTable_GrossNet_NotMatch);
                }
                return false;
            }

            Doctype doctype;
            ValidityContainer doctypeValidityContainer;
            // The doctype is validated after the totals, so a totals error is reported even when
            // the doctype would also fail.
            if (!ValidateDoctype(out doctype, out doctypeValidityContainer, true))
            {
                WriteLog(DocumentIssueConstants.Feld_p0_Validierungsstatus_p1_nicht_ausreichend,
                          new[] { "Doctype", "" + doctypeValidityContainer.State });
                return false;
            }

            var completionFieldBehaviorService =
                IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Completion.ICompletionFieldBehaviorService>();

            // Collects display names of mandatory fields for the final debug log; the Contains
            // check keeps each name once across all rows.
            var fieldsMEM = new List<string>();

            foreach (var lineItemDataRow in tableData)
            {
                var type = table.Types.FirstOrDefault(x => x.Id == lineItemDataRow.LineItemTypeId);
                // Only rows whose type has internal name "Data" are checked; rows of other types,
                // or whose type id is not in the table, are skipped.
                if (type == null || type.InternalName != "Data")
                    continue;

                foreach (var field in type.Fields.Values)
                {
                    var completion = completionFieldBehaviorService.Get(field.Id, doctype.Id, tableData.TableId);
                    if (completion == Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.MandatoryField)
                    {
                        var cell = lineItemDataRow.LinkedDataCells.FirstOrDefault(x => x.FieldName == field.Name);
                        var container1 = completionFieldBehaviorService.GetSettingContainer(field.Id, null);
                        // The setting is read for the validated doctype and supplies the display
                        // name used in the debug log.
                        var setting = container1[doctype.Id];

                        if (!fieldsMEM.Contains(setting.DisplayName)) fieldsMEM.Add(setting.DisplayName);

                        // A missing cell and a cell with empty or whitespace text both fail.
                        // Example: two Data rows with mandatory fields A and B, where row 2 has no
                        // B cell, so B's internal name is logged and false is returned before the
                        // debug log is written.
                        if ( cell == null || string.IsNullOrWhiteSpace(cell.Text) )
                        {
                            WriteLog(Constants.Feld_p0_kein_Wert_erkannt, new[] { field.InternalName },
                                 LogEntry.LogEntryLevel.Error);
                            return false;
                        }
                    }
                }
            }

            // Reached only when no mandatory cell was empty, so the list holds every mandatory
            // field seen in the Data rows.
            if (fieldsMEM.Any())
                WriteLog($"{Constants.Gepruefte_Pflichtfelder}: {string.Join(",", fieldsMEM)}",
                    LogEntry.LogEntryLevel.Debug);
            else
                WriteLog(Constants.Keine_Pflichtfelder,
                    LogEntry.LogEntryLevel.Debug);

            WriteLog(Constants.Positionstabelle_vollstaendig, LogEntry.LogEntryLevel.Success);

            // Assigns through the inherited DocumentContainer member, not the container parameter.
            DocumentContainer.BookingTableToUse = BookingTableToUse.LineItems;

            return true;
        }
    }
}
