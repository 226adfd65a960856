/*
 * Condition that passes when the line item table with internal name Invoice Line Items is complete
 * by the base class's reference check and every data row has a Quantity value. The table
 * definition and the Quantity field are looked up through the service kernel, and the matching
 * data table is taken from the container by the definition's Id. Each missing definition, column
 * or value logs an error and fails the check, no amounts are compared and the booking table choice
 * is left unchanged. Exceptions go only to the class logger and make the check fail.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Einzelpositionen vollständig mit Mengen", "", CustomSettingControlType.None, "Alle Einzelpositionen sind vollständig durch Training erkannt und haben eine Menge zugeordnet")]
    public class QuantityExistForLineItems : LineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(QuantityExistForLineItems));

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Menge für Einzelpositionen:";
                var lineItemTables = Kernel.Instance.Get<ILineItemService>().GetTables();
                // The table is chosen by this fixed internal name; if no configured definition has
                // it, the check fails at once.
                var linIemTable = lineItemTables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (linIemTable == null)
                {
                    WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, "Error");
                    return false;
                }

                var quantityColumn = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("Quantity");
                if (quantityColumn == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Menge_nicht_definiert, "Error");
                    return false;
                }

                // Takes the first container table whose TableId matches the definition; the result
                // goes straight into the completeness check.
                var lineItemDataTable = container.LineItemData.Values.FirstOrDefault(x => x.TableId == linIemTable.Id);
                var validTable = IsLineItemTableCompleteByReference(container, internalResult, lineItemDataTable, false);
                if (!validTable)
                    return false;

                // Columns and cells are addressed by the field's Name, so this lookup and the row
                // lookups below both use that key.
                var bookingColumn = lineItemDataTable.Columns[quantityColumn.Name];
                if(bookingColumn == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_in_Tabelle_p1, quantityColumn.Name, lineItemDataTable.TableName), "Error");
                    return false;
                }

                var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
                foreach (var row in lineItemDataTable.Rows)
                {
                    var lineItemType = lineItemTypeService.GetLineItemType(row.LineItemTypeId);
                    // Rows whose type resolves to anything but Data are skipped; a row whose type
                    // cannot be resolved (null) is still checked, so only Data rows and untyped
                    // rows need a quantity.
                    if (lineItemType != null && lineItemType.InternalName != "Data")
                        continue;

                    var qtyCell = row[quantityColumn.Name];
                    var value = qtyCell?.InternalValue;
                    // A missing cell and a cell without an InternalValue both fail the check; any
                    // non-null value counts as present.
                    if (qtyCell == null || value == null)
                    {
                        // The row index is shown plus one, so the first row (Index 0) is reported
                        // as row 1.
                        WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, quantityColumn.Name), "Error");
                        return false;
                    }
                }

                // Reached when every checked row has a quantity, including when the table has no
                // rows.
                WriteLog(BookingConditions.Constants.Menge_fuer_jede_Positionszeile, "Success");
                return true;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == GetType())
                return true;

            return false;
        }

        public override string GetText(string settings)
        {
            var customSettingTypes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var customSettingType = (CustomSettingConditionAttribute)customSettingTypes.ElementAt(0);

            return customSettingType.Text;
        }

        public override string GetTextForDataTable(System.Collections.Generic.Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var customSettingTypes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var customSettingType = (CustomSettingConditionAttribute)customSettingTypes.ElementAt(0);

            return customSettingType.Text;
        }
    }
}
