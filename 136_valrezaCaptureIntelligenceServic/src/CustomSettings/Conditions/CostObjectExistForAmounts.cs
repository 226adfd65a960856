/*
 * Checks, as a custom setting condition, that every row of the booking table built from a
 * document's amounts holds a non-null cost-object value. CheckCondition applies guards in order.
 * The AccountingTable line-item definition and the CostObject field must exist. Then the
 * container's amounts booking table must be present, have rows and have a column for the field,
 * and each row's cell must carry a value. The first failing guard writes a single error message
 * and returns false. Passing all of them writes a success message and selects the amounts table
 * for booking, and both text methods return the text from the class's
 * CustomSettingConditionAttribute.
 */
using valreza.AF.Common.Logging;
using System;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.Recognition.LineItems;
using Ninject;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System.Collections.Generic;
using Type = System.Type;
using Settings = valreza.Learning.Domain.Entities.CI.CustomSettingCondition;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// Marked obsolete, so references to this class produce a compiler warning. With the NoValue
    /// control type, CheckCondition ignores its settings argument.
    /// </summary>
    [Obsolete("Use BookingTableToUse and CostObjectExist")]
    [CustomSettingConditionAttribute("Kostenträger zu Endbeträgen vorhanden", "", CustomSettingControlType.NoValue, "Allen erkannten Endbeträgen ist ein Kostenträger zugeordnet")]
    public class CostObjectExistForAmounts : BookingConditionBase
    {
        public CostObjectExistForAmounts() { }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CostObjectExistForAmounts));

        public override bool CheckCondition(Workflow.Core.DocumentContainer container, Settings settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Kostenträger zu Endbeträgen:";

                List<LineItemTable> tables = IoC_Kernel.Kernel.Instance.Get<ILineItemService>().GetTables();
                // Only the existence of the AccountingTable definition is checked; the found
                // object is not used later.
                var accountingTable = tables.FirstOrDefault(c => c.InternalName == "AccountingTable");
                if (accountingTable == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }

                var field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("CostObject");
                if (field == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Kostentraeger_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }

                valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable bookingTable = container.BookingTableFromAmounts;
                if (bookingTable == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_vorhanden, SettingsCheckType.Error);
                    return false;
                }
                if (bookingTable.Rows.Count == 0)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_keine_Zeilen, SettingsCheckType.Error);
                    return false;
                }
                // The column and the row cells are addressed by field.Name, not by the internal
                // name CostObject used to look up the field.
                var column = bookingTable.Columns[field.Name];
                if (column == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, field.Name), SettingsCheckType.Error);
                    return false;
                }
                // Exits at the first row whose cell is null or has a null InternalValue, reporting
                // just that row. The message uses row.Index + 1, so an Index of 0 shows as row 1.
                foreach(var row in bookingTable.Rows)
                {
                    var cell = row[field.Name];
                    if (cell == null || cell.InternalValue == null)
                    {
                        WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, field.Name), SettingsCheckType.Error);
                        return false;
                    }
                }

                WriteLog(BookingConditions.Constants.Kostentraeger_fuer_jede_Buchungszeile, SettingsCheckType.Success);
                // Reached only when all rows passed; the selection goes to the base class's
                // DocumentContainer rather than to the container argument.
                base.DocumentContainer.BookingTableToUse = BookingTableToUse.Amounts;                
                return true;
            }
            catch (Exception e)
            {
                // The exception is logged and control reaches the final return false with no
                // condition message written.
                _log.Error(e);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // Only the exact runtime type of this instance counts as relevant.
            if (type == GetType()) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            // ElementAt(0) depends on the CustomSettingConditionAttribute declared on this class;
            // the settings string plays no part.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Settings condition)
        {
            // Same attribute text as GetText; the display names and condition are not consulted.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }
    }
}
