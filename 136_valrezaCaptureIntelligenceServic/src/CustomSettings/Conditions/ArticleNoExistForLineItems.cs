/*
 * Checks that every data row of the document's invoice line item table carries a value in the
 * article number column. CheckCondition gets the table definition and the ArticleNo field
 * definition through services resolved from the kernel, then finds the document's matching data
 * table by its Id. It requires the inherited completeness check to pass before it scans the rows.
 * Each failure is logged through WriteLog and ends the check with false. The other overrides
 * supply the condition's exact type match and its display text, which comes from the class
 * attribute.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using Constants = valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions.Constants;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// The attribute's text is what GetText and GetTextForDataTable return, so changing it changes
    /// how this condition is shown.
    /// </summary>
    [CaptureThis.Common.CaptureIntelligence.CustomSettingCondition("Einzelpositionen vollständig mit Artikelnummern", "", CaptureThis.Common.CaptureIntelligence.CustomSettingControlType.CheckBox,
    "Alle Einzelpositionen sind vollständig durch Training erkannt und haben eine Artikelnummer zugeordnet")]
    public class ArticleNoExistForLineItems : LineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ArticleNoExistForLineItems));

        public override bool CheckCondition(DocumentContainer container, Learning.Domain.Entities.CI.CustomSettingCondition settings, CaptureThis.Common.CaptureIntelligence.InternalCustomSettingsResult internalResult)
        {
            try
            {
                // Set at the start of every check, before the first WriteLog call.
                MessagePrefix = "Artikelnummer für Einzelpositionen:";

                // The table definition is matched by its fixed internal name; its Id selects the
                // document's data table below, and it is passed to IsDataRow to decide which rows
                // are checked.
                var tables = Kernel.Instance.Get<ILineItemService>().GetTables();
                var lineItemTable = tables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (lineItemTable == null)
                {
                    WriteLog(Constants.Positionsdatentabelle_nicht_definiert, SeverityConstants.Error);
                    return false;
                }

                var fieldService = Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName("ArticleNo");
                if (field == null)
                {
                    WriteLog(Constants.Feld_fuer_Artikelnummer_nicht_definiert, SeverityConstants.Error);
                    return false;
                }

                // This is null when the document holds no data for that table; it is handed to the
                // completeness check unchanged, and only a true result lets the code reach the
                // Columns access below.
                var lineItemDataTable = container.LineItemData.Values.FirstOrDefault(x => x.TableId == lineItemTable.Id);
                var complete = IsLineItemTableCompleteByReference(container, internalResult, lineItemDataTable, false);
                if (!complete)
                {
                    return false;
                }

                // The column is looked up by the field's Name, not its InternalName.
                var column = lineItemDataTable.Columns[field.Name];
                if (column == null)
                {
                    WriteLog(string.Format(Constants.Spalte_p0_nicht_in_Tabelle_p1, field.Name, lineItemDataTable.TableName), SeverityConstants.Error);
                    return false;
                }

                // Rows rejected by IsDataRow are skipped; the first data row with no cell or a
                // null InternalValue fails the whole condition.
                foreach (var row in lineItemDataTable.Rows)
                {
                    if (!IsDataRow(row, lineItemTable))
                    {
                        continue;
                    }

                    var cell = row[field.Name];
                    if (cell == null || cell.InternalValue == null)
                    {
                        // Row numbers in the message are one-based, so a row with Index 0 is
                        // reported as row 1.
                        WriteLog(string.Format(Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, field.Name), SeverityConstants.Error);
                        return false;
                    }
                }

                WriteLog(Constants.Umsatzsteuerschluessel_fuer_jede_Artikelnummer, SeverityConstants.Success);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged here and the condition is treated as not met instead of
                // being rethrown.
                _log.Error(ex);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // This is an exact type comparison, so a subclass of this condition does not count as
            // relevant.
            return type == GetType();
        }

        public override string GetText(string settings)
        {
            // The settings argument is ignored; the text comes from the first
            // CustomSettingConditionAttribute found on the type, including inherited ones, and
            // ElementAt(0) throws if there is none.
            var attributes = GetType().GetCustomAttributes(typeof(CaptureThis.Common.CaptureIntelligence.CustomSettingConditionAttribute), true);
            var attribute = (CaptureThis.Common.CaptureIntelligence.CustomSettingConditionAttribute)attributes.ElementAt(0);
            return attribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Learning.Domain.Entities.CI.CustomSettingCondition condition)
        {
            // This uses the same attribute lookup as GetText; the field names and the condition
            // argument are not used.
            var attributes = GetType().GetCustomAttributes(typeof(CaptureThis.Common.CaptureIntelligence.CustomSettingConditionAttribute), true);
            var attribute = (CaptureThis.Common.CaptureIntelligence.CustomSettingConditionAttribute)attributes.ElementAt(0);
            return attribute.Text;
        }
    }
}
