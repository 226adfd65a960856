/*
 * Checks, as a custom setting condition, that every row of the booking table built from a
 * document's amounts holds a non-null cost-centre value. CheckCondition runs a fixed chain of
 * guards. First the AccountingTable line-item definition and the CostCentre field must exist. Then
 * the container's amounts booking table must be present, contain rows and have a column for the
 * field, and every row's cell must carry a value. The first guard that fails writes one error
 * message and returns false; passing all of them writes a success message and selects the amounts
 * table for booking. Both text methods return the text from the class's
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
    /// Marked obsolete, so code that references this class gets a compiler warning. The NoValue
    /// control type means CheckCondition never reads its settings argument.
    /// </summary>
    [Obsolete("Use BookingTableToUse and CostCentreExists")]
    [CustomSettingConditionAttribute("Kostenstellen zu Endbeträgen vorhanden", "", CustomSettingControlType.NoValue, "Allen erkannten Endbeträgen ist eine Kostenstelle zugeordnet")]
    public class CostCentresExistForAmounts : BookingConditionBase
    {
        public CostCentresExistForAmounts() { }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CostCentresExistForAmounts));

        public override bool CheckCondition(Workflow.Core.DocumentContainer container, Settings settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Kostenstellen zu Endbeträgen:";

                List<LineItemTable> tables = IoC_Kernel.Kernel.Instance.Get<ILineItemService>().GetTables();
                // The AccountingTable definition is only tested for existence; nothing later in
                // the method reads it.
                var accountingTable = tables.FirstOrDefault(c => c.InternalName == "AccountingTable");
                if (accountingTable == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }

                var field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("CostCentre");
                if (field == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Kostenstelle_nicht_definiert, SettingsCheckType.Error);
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
                // Columns and cells are looked up by field.Name, not by the internal name
                // CostCentre used to fetch the field.
                var column = bookingTable.Columns[field.Name];
                if (column == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, field.Name), SettingsCheckType.Error);
                    return false;
                }
                // The loop stops at the first row whose cell is null or has a null InternalValue,
                // so only that row is reported. Adding one to row.Index turns an Index of 0 into
                // row 1 in the message.
                foreach (var row in bookingTable.Rows)
                {
                    var cell = row[field.Name];
                    if (cell == null || cell.InternalValue == null)
                    {
                        WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, field.Name), "Error");
                        return false;
                    }
                }

                WriteLog(BookingConditions.Constants.Kostenstelle_fuer_jede_Buchungszeile, SettingsCheckType.Success);
                // Reached only when every row passed. The choice is written to the base class's
                // DocumentContainer, not to the container argument.
                base.DocumentContainer.BookingTableToUse = BookingTableToUse.Amounts;
                return true;
            }
            catch(Exception e)
            {
                // Any exception is logged and the method falls through to return false without
                // writing a condition message.
                _log.Error(e);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // Matches only the exact runtime type of this instance, so a base or derived type
            // returns false.
            if (type == GetType()) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            // ElementAt(0) depends on the CustomSettingConditionAttribute declared on this class.
            // The settings argument has no effect on the text.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Settings condition)
        {
            // Returns the same attribute text as GetText; the field display names and the
            // condition are ignored.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }
    }
}
