/*
 * Checks, as a custom setting condition, three things about the booking table built from a
 * document's line items. It must have been recognised by machine learning, every row must hold a
 * non-null cost-centre value, and its amounts must agree with the document's gross amount.
 * CheckCondition first requires the Invoice Line Items definition and the CostCentre field to
 * exist. It then checks the container's line-item table for presence, rows, source and column,
 * checks every row's cell, and finally requires the Gross field before comparing amounts. The
 * first failing guard writes one error and returns false; success writes a message and selects the
 * line-item table for booking. Both text methods return the class attribute's text.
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
    /// Marked obsolete, so code that references this class gets a compiler warning. The NoValue
    /// control type means CheckCondition never reads its settings argument.
    /// </summary>
    [Obsolete("Use BookingTableToUse and CostCentresExist")]
    [CustomSettingConditionAttribute("Einzelpositionen vollständig mit Kostenstellen", "", CustomSettingControlType.NoValue, "Alle Einzelpositionen sind vollständig durch Training erkannt und haben eine Kostenstelle zugeordnet")]
    public class CostCentresExistForLineItems : BookingConditionLineItemBase
    {
        public CostCentresExistForLineItems() { }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CostCentresExistForLineItems));

        public override bool CheckCondition(Workflow.Core.DocumentContainer container, Settings settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Kostenstellen zu Einzelpositionen:";

                List<LineItemTable> tables = IoC_Kernel.Kernel.Instance.Get<ILineItemService>().GetTables();
                // The Invoice Line Items definition is only tested for existence and is not used
                // afterwards.
                var positionsTable = tables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (positionsTable == null)
                {
                    WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }

                var field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("CostCentre");
                if (field == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Kostenstelle_nicht_definiert, SettingsCheckType.Error);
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
                // A table from any other recognition source fails here, before its columns or
                // cells are inspected.
                if (bookingTable.RecognitionSource != LineItemRecognitionSource.MachineLearning)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_falsche_Quelle, SettingsCheckType.Error);
                    return false;
                }

                // Columns and cells are looked up by field.Name rather than by the internal name
                // CostCentre used to fetch the field.
                var column = bookingTable.Columns[field.Name];
                if (column == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, field.Name), SettingsCheckType.Error);
                    return false;
                }
                // Only null is rejected, either a missing cell or a null InternalValue. The loop
                // ends at the first such row and reports row.Index + 1, so an Index of 0 appears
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

                // Gross is fetched only after every row passed the cost-centre check. A missing
                // Gross field is therefore reported only for tables that are otherwise complete.
                var fieldGross = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("Gross");
                if (fieldGross == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Bruttobetrag_nicht_definiert, SettingsCheckType.Error);
                    return false;
                }
                decimal tableAmount = 0, gross;
                // TableAmountAndGrossEqual is inherited from the base class. When it returns
                // false, the two amounts it passes back are formatted into the error, tableAmount
                // first and then gross.
                if (!TableAmountAndGrossEqual(fieldGross, bookingTable, out tableAmount, out gross))
                {
                    WriteLog(string.Format(BookingConditions.Constants.Betraege_aus_Tabellen_passen_nicht, tableAmount, gross), SettingsCheckType.Error);
                    return false;
                }

                WriteLog(BookingConditions.Constants.Kostenstelle_fuer_jede_Positionszeile, SettingsCheckType.Success);
                // Written to the base class's DocumentContainer, not to the container argument,
                // and only after all checks passed.
                base.DocumentContainer.BookingTableToUse = BookingTableToUse.LineItems;
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged, and the method returns false below without writing a
                // condition message.
                _log.Error(e);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // True only for the exact runtime type of this instance.
            if (type == GetType()) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            // ElementAt(0) relies on the CustomSettingConditionAttribute on this class. The
            // settings string is not used.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Settings condition)
        {
            // Gives the same attribute text as GetText, ignoring both arguments.
            var attribute = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var classAttribute = (CustomSettingConditionAttribute)attribute.ElementAt(0);
            return classAttribute.Text;
        }
    }
}
