using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

using valreza.Workflow.Core;
using valreza.Translation;
using Ninject;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// This condition checks if a account is assigned to all each amount.
    /// </summary>
	[Obsolete("Use BookingTableToUse and AccountsExists")]
    [CustomSettingCondition("Sachkonten zu Endbeträgen vorhanden", "", CustomSettingControlType.None, "Allen erkannten Endbeträgen ist ein Sachkonto zugeordnet")]
    public class AccountsExistForAmounts : BookingConditionBase
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AccountsExistForAmounts));

        /// <summary>
        /// Checks the condition.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="internalResult">The internal result.</param>
        /// <returns>True if the condition is met, false else</returns>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // Any exception thrown inside the check is logged and turned into a false result, so a
            // failing service lookup fails the condition rather than the rule run.
            try
            {
                this.MessagePrefix = BookingConditions.Constants.AccountsExistsForAmount;
                var lineItemServ = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                var lineItemTables = lineItemServ.GetTables();
                // The table definition is only looked up to confirm it exists; its value is not
                // used further. The first definition whose internal name matches is taken, so
                // duplicates are not reported.
                var lineItemTable = lineItemTables.FirstOrDefault(c => c.InternalName == "AccountingTable");
                if (lineItemTable == null)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_definiert, "Error");
                    return false;
                }

                var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // The column is addressed below by the field's Name, not its internal name, so the
                // table columns must be keyed by that Name.
                var accountField = fieldService.GetFieldByInternalName("PostingAccount");
                if (accountField == null)
                {
                    this.WriteLog(BookingConditions.Constants.Feld_fuer_Sachkonto_nicht_definiert, "Error");
                    return false;
                }

                // Only the table built from the final amounts is checked here; the table from line
                // items is ignored even if it is present.
                LineItemDataTable bookingTable = container.BookingTableFromAmounts;
                if (bookingTable == null)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_vorhanden, "Error");
                    return false;
                }
                // An empty table fails, so the check never passes merely because there is no row
                // to inspect.
                if (bookingTable.Rows.Count == 0)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_keine_Zeilen, "Error");
                    return false;
                }
                var accountColumn = bookingTable.Columns[accountField.Name];
                if (accountColumn == null)
                {
                    this.WriteLog(TranslationKeys.Spalte_p0_nicht_gefunden, new string[] { accountField.DisplayName }, "Error", "", "");
                    return false;
                }
                // Every row counts, with no data row filter as in the line item conditions; the
                // first row without a value ends the loop.
                foreach (var row in bookingTable.Rows)
                {
                    var account = row[accountField.Name];
                    // A cell that exists but has a null InternalValue counts as missing, just like
                    // an absent cell.
                    if (account == null || account.InternalValue == null)
                    {
                        // The row index is zero based, so the message shows 1 for the first row,
                        // e.g. index 2 is reported as row 3.
                        int rowNumber = row.Index + 1;
                        this.WriteLog(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, new string[] { rowNumber.ToString(), accountField.DisplayName }, "Error", "", "");
                        return false;
                    }
                }

                this.WriteLog(BookingConditions.Constants.Sachkonto_fuer_jede_Buchungszeile, "Success");
                // The booking table is switched only on success, so a failing check leaves the
                // previous choice on the container unchanged.
                base.DocumentContainer.BookingTableToUse = BookingTableToUse.Amounts;
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified type is relevant.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if the specified type is relevant; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsRelevantType(Type type)
        {
            if (type == GetType())
                return true;
            return false;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The text that is to be printed in the list OR a List of string for table conditions</returns>
        public override string GetText(string settings)
        {
            object[] attributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            // Assumes the class carries the condition attribute; ElementAt(0) throws when it is
            // absent.
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }

        /// <summary>
        /// Gets the text for data table.
        /// </summary>
        /// <param name="fieldDisplayNames">The field display names.</param>
        /// <param name="condition">The condition.</param>
        /// <returns>The list of display texts</returns>
        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            object[] attributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }
    }
}
