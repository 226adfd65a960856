/*
 * Checks, as a custom setting condition, three things about the booking table built from a
 * document's line items. It must have been recognised by machine learning, every row must hold a
 * non-null cost-object value, and its amounts must agree with the document's gross amount.
 * CheckCondition first needs the Invoice Line Items definition and the CostObject field. It then
 * checks the container's line-item table for presence, rows, recognition source and column, checks
 * each row's cell, and requires the Gross field before comparing amounts. The first failing guard
 * writes one error and returns false; success writes a message and selects the line-item table for
 * booking. Both text methods return the class attribute's text.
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
using valreza.CaptureThis.Common;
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
    [CustomSettingConditionAttribute("Einzelpositionen vollständig mit Kostenträger", "", CustomSettingControlType.NoValue, "Alle Einzelpositionen sind vollständig durch Training erkannt und haben einen Kostenträger zugeordnet")]
    public class CostObjectExistForLineItems : BookingConditionLineItemBase
    {
        public CostObjectExistForLineItems() { }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CostObjectExistForLineItems));

        public override bool CheckCondition(Workflow.Core.DocumentContainer container, Settings settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Kostenträger zu Einzelpositionen:";

                List<LineItemTable> tables = IoC_Kernel.Kernel.Instance.Get<ILineItemService>().GetTables();
                // The Invoice Line Items definition is checked for existence only; the result is
                // not used afterwards.
                var positionsTable = tables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (positionsTable == null)
                {
                    WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }

                var field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("CostObject");
                if (field == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Kostentraeger_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }

                valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable bookingTable = container.BookingTableFromLineItems;
                if (bookingTable == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_Positionsdaten_nicht_vorhanden, SettingsCheckType.Error);
                    return false;
                }
                if (bookingTable.Rows.Count == 0)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_keine_Zeilen, SettingsCheckType.Error);
                    return false;
                }
                // Any source other than MachineLearning is rejected here, before the column or any
                // cell is examined.
                if (bookingTable.RecognitionSource != LineItemRecognitionSource.MachineLearning)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_falsche_Quelle, SettingsCheckType.Error);
                    return false;
                }

                // Column and cell lookups use field.Name, not the internal name CostObject passed
                // to GetFieldByInternalName.
                var column = bookingTable.Columns[field.Name];
                if (column == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, field.Name), SettingsCheckType.Error);
                    return false;
                }
                // A row fails only when its cell is null or its InternalValue is null. The loop
                // stops at the first failure and reports row.Index + 1, so an Index of 0 is shown
                // as row 1.
                foreach (var row in bookingTable.Rows)
                {
                    var cell = row[field.Name];
                    if (cell == null || cell.InternalValue == null)
                    {
                        WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, field.Name), SettingsCheckType.Error);
                        return false;
                    }
                }

                // The Gross field is requested only after every row has a cost object. A missing
                // Gross definition is therefore reported only for otherwise complete tables.
                var fieldGross = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("Gross");
                if (fieldGross == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Bruttobetrag_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }
                decimal tableAmount = 0, gross;
                // TableAmountAndGrossEqual comes from the base class. On a false result the
                // amounts it returns through the out parameters appear in the error, tableAmount
                // before gross.
                if (!TableAmountAndGrossEqual(fieldGross, bookingTable, out tableAmount, out gross))
                {
                    WriteLog(string.Format(BookingConditions.Constants.Betraege_aus_Tabellen_passen_nicht, tableAmount, gross), SettingsCheckType.Error);
                    return false;
                }

                WriteLog(BookingConditions.Constants.Kostentraeger_fuer_jede_Positionszeile, SettingsCheckType.Success);
                // Set on the base class's DocumentContainer, not on the container argument, and
                // only after all checks succeeded.
                base.DocumentContainer.BookingTableToUse = BookingTableToUse.LineItems;
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged, and execution falls to return false without a condition
                // message.
                _log.Error(e);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // True only when the given type is exactly this instance's runtime type.
            if (type == GetType()) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            // ElementAt(0) relies on the CustomSettingConditionAttribute on this class; the
            // settings string is unused.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Settings condition)
        {
            // Returns the same attribute text as GetText, regardless of the arguments.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }
    }
}
