using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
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

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// Obsolete condition that passes only when every row of the booking table built from totals
    /// has a tax key; on success it selects that table for booking.
    /// </summary>
    [Obsolete("Use BookingTableToUse and TaxRateKeyExists")]
    [CustomSettingConditionAttribute("Steuerschlüssel zu Endbeträgen vorhanden", "", CustomSettingControlType.None, "Allen erkannten Endbeträgen ist ein Steuerschlüssel zugeordnet")]
    public class TaxRateKeyExistForAmounts : BookingConditionBase
    {
        /// <summary>
        /// One logger per condition type, so caught exceptions are attributed to this class.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaxRateKeyExistForAmounts));

        /// <summary>
        /// Checks run in order and stop at the first failure, which is logged as an error. Any
        /// exception is logged and treated as a failed condition instead of being rethrown.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, Learning.Domain.Entities.CI.CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Steuerschlüssel zu Endbeträgen:";
                // Only checks that the AccountingTable definition exists; the rows checked come
                // from the document's own table.
                var tables = Kernel.Instance.Get<ILineItemService>().GetTables();
                var accountingTable = tables.FirstOrDefault(c => c.InternalName == "AccountingTable");
                if (accountingTable == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_definiert, DocumentLogResults.Error);
                    return false;
                }

                // Columns and cells are looked up by the field's Name, not by "TaxRateKey", so the
                // configured name must match the table's column name.
                var taxRateKeyField = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("TaxRateKey");

                if (taxRateKeyField == null)
                {
                    WriteLog("Das Feld für Steuerschlüssel ist nicht definiert.", DocumentLogResults.Error);
                    return false;
                }

                var accountingTableFromAmounts = container.BookingTableFromAmounts;
                if (accountingTableFromAmounts == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_vorhanden, DocumentLogResults.Error);
                    return false;
                }
                // An empty table fails instead of passing vacuously, so a document without booking
                // rows is never accepted.
                if (accountingTableFromAmounts.Rows.Count == 0)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_keine_Zeilen, DocumentLogResults.Error);
                    return false;
                }
                var colTaxRateKey = accountingTableFromAmounts.Columns[taxRateKeyField.Name];
                if (colTaxRateKey == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, taxRateKeyField.Name), DocumentLogResults.Error);
                    return false;
                }

                foreach (var row in accountingTableFromAmounts.Rows)
                {
                    var cell = row[taxRateKeyField.Name];
                    // A cell that exists but holds no internal value counts as missing.
                    if (cell == null || cell.InternalValue == null)
                    {
                        // Row.Index is zero-based; +1 gives the row number shown to users, e.g.
                        // index 0 is reported as row 1.
                        WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, taxRateKeyField.Name), DocumentLogResults.Error);
                        return false;
                    }
                }
                WriteLog("Für jede Buchungszeile ist ein Steuerschlüssel vorhanden", DocumentLogResults.Success);
                // Set only after all rows pass, so a failed check leaves the earlier table choice
                // in place.
                DocumentContainer.BookingTableToUse = BookingTableToUse.Amounts;
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // Matches only this exact type, not derived types.
            if (type == this.GetType())
                return true;

            return false;
        }

        public override string GetText(string settings)
        {
            // ElementAt(0) assumes the class has the CustomSettingConditionAttribute; without it
            // this throws.
            object[] attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attribute = (CustomSettingConditionAttribute)attribs.ElementAt(0);

            return attribute.Text;
        }
        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Learning.Domain.Entities.CI.CustomSettingCondition condition)
        {
            object[] attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attribute = (CustomSettingConditionAttribute)attribs.ElementAt(0);

            return attribute.Text;
        }

    }

    /// <summary>
    /// Obsolete condition for the booking table built from line items: every row needs a tax key,
    /// the table must come from line-item recognition, and the line amounts must sum to the gross
    /// amount.
    /// </summary>
    [Obsolete("Use BookingTableToUse and TaxRateKeyExists")]
    [CustomSettingConditionAttribute("Einzelpositionen vollständig mit Steuerschlüsseln", "", CustomSettingControlType.None, "Alle Einzelpositionen sind vollständig durch Training erkannt und haben einen Steuerschlüssel zugeordnet")]
    public class TaxRateKeyExistForLineItems : BookingConditionLineItemBase
    {
        /// <summary>
        /// One logger per condition type, so caught exceptions are attributed to this class.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaxRateKeyExistForLineItems));

        /// <summary>
        /// Same fail-fast order as the totals variant, plus a source check and a sum check.
        /// Exceptions end as false.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, Learning.Domain.Entities.CI.CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Steuerschlüssel zu Einzelpositionen:";
                var tables = Kernel.Instance.Get<ILineItemService>().GetTables();
                var invoiceLineItemTable = tables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (invoiceLineItemTable == null)
                {
                    WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, DocumentLogResults.Error);
                    return false;
                }
                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                var taxRateKeyField = fieldService.GetFieldByInternalName("TaxRateKey");
                if (taxRateKeyField == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Steuersatzschluessel_nicht_definiert, DocumentLogResults.Error);
                    return false;
                }
                var btableFromLi = container.BookingTableFromLineItems;
                if (btableFromLi == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_Positionsdaten_nicht_vorhanden, DocumentLogResults.Error);
                    return false;
                }
                if (btableFromLi.Rows.Count == 0)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_keine_Zeilen, DocumentLogResults.Error);
                    return false;
                }
                // A table present in this slot but filled from another recognition source is
                // rejected, so only trained line items are accepted.
                if (btableFromLi.RecognitionSource != RecognitionSource.LineItems)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_falsche_Quelle, DocumentLogResults.Error);
                    return false;
                }
                var colTaxRateKey = btableFromLi.Columns[taxRateKeyField.Name];
                if (colTaxRateKey == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, taxRateKeyField.Name), DocumentLogResults.Error);
                    return false;
                }

                // Tax keys are checked before amounts, so a missing key is reported even when the
                // sums also differ.
                foreach (var row in btableFromLi.Rows)
                {
                    var cell = row[taxRateKeyField.Name];
                    if (cell == null || cell.InternalValue == null)
                    {
                        WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, taxRateKeyField.Name), DocumentLogResults.Error);
                        return false;
                    }
                }
                Field grossField = fieldService.GetFieldByInternalName("Gross");
                if (grossField == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Bruttobetrag_nicht_definiert, DocumentLogResults.Error);
                    return false;
                }
                // Prüfe, ob die aufsummierten Beträge mit dem Bruttobetrag übereinstimmen
                decimal tableAmountSum = 0;
                decimal grossAmount = 0;
                // Both out values go into the error message, e.g. "119.00" against "120.00", so
                // they are read even when the comparison fails.
                if (!TableAmountAndGrossEqual(grossField, btableFromLi, out tableAmountSum, out grossAmount))
                {
                    WriteLog(string.Format(BookingConditions.Constants.Betraege_aus_Tabellen_passen_nicht, tableAmountSum, grossAmount), DocumentLogResults.Error);
                    return false;
                }
                WriteLog(BookingConditions.Constants.Umsatzsteuerschluessel_fuer_jede_Positionszeile, DocumentLogResults.Success);
                // Set only after the keys and the sum check pass.
                DocumentContainer.BookingTableToUse = BookingTableToUse.LineItems;
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType())
                return true;

            return false;
        }

        public override string GetText(string settings)
        {
            object[] attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attribute = (CustomSettingConditionAttribute)attribs.ElementAt(0);

            return attribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Learning.Domain.Entities.CI.CustomSettingCondition condition)
        {
            object[] attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attribute = (CustomSettingConditionAttribute)attribs.ElementAt(0);

            return attribute.Text;
        }
    }

}
