/*
 * Condition that passes when the position table named by GetPositionTableForDoctype is complete by
 * the base class's reference check and every one of its rows carries an order position number. The
 * table definition is looked up by internal name among the configured line item tables, the field
 * by the internal name OrderPositionNumber, and the container's data table by the definition's Id.
 * Each missing piece logs an error and fails the check before any row is examined, and the per-row
 * test is left to CheckRowForOrderPositionNo. The text methods return the Text of the class's
 * CustomSettingConditionAttribute.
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
    [CustomSettingCondition("Einzelpositionen vollständig mit Bestellpositionsnummern", "", CustomSettingControlType.None, "Alle Rechnungspositionen sind vollständig und haben eine Bestellpositionsnummer zugeordnet")]
    public class OrderPositionnumerExistForLineItems : OrderPositionsLineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OrderPositionnumerExistForLineItems));

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Bestellpositionsnummer für Einzelpositionen:";
                // A name that matches no configured table definition ends the check at the null
                // test below.
                var internalTableName = GetPositionTableForDoctype();
                var lineItemTables = Kernel.Instance.Get<ILineItemService>().GetTables();
                var positionsTable = lineItemTables.FirstOrDefault(c => c.InternalName == internalTableName);
                if(positionsTable == null)
                {
                    WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, "Error");
                    return false;
                }

                var positionsColumn = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("OrderPositionNumber");
                if (positionsColumn == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Bestellpositionsnummer_nicht_definiert, "Error");
                    return false;
                }

                // Only the first container table with this TableId is checked; other tables in
                // LineItemData are ignored.
                var positionsDataTable = container.LineItemData.Values.FirstOrDefault(x => x.TableId == positionsTable.Id);
                if(positionsDataTable == null)
                {
                    WriteLog(BookingConditions.Constants.Positionstabelle_nicht_vorhanden, "Error");
                    return false;
                }

                // Runs before the column and row checks, so an incomplete table fails even if
                // every row has an order position number.
                var validTable = IsLineItemTableCompleteByReference(container, internalResult, positionsDataTable, false);
                if(!validTable)
                    return false;

                // Columns are looked up by the field's Name, not its internal name, so the table
                // must use that name as the column key.
                var bookingColumn = positionsDataTable.Columns[positionsColumn.Name];
                if (bookingColumn == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_in_Tabelle_p1, positionsColumn.Name, positionsDataTable.TableName), "Error");
                    return false;
                }

                // Stops at the first row that fails; a table with no rows passes this loop and
                // reports success.
                foreach (var row in positionsDataTable.Rows)
                {
                    if (!CheckRowForOrderPositionNo(row, positionsColumn))
                        return false;
                }

                WriteLog(BookingConditions.Constants.OrderPositionsnummer_fuer_jede_Positionszeile, "Success");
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
