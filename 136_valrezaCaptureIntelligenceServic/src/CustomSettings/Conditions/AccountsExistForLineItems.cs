/*
 * Decides whether a document's booking table built from line items can be used for posting. It
 * checks, in order, that the "Invoice Line Items" table definition and the PostingAccount field
 * are configured, that the table exists, has rows and came from table recognition, that every data
 * row has an account value, that the Gross field exists, and that the inherited gross comparison
 * passes. The first failed check writes a prefixed log entry and returns false. Only a full pass
 * marks line items as the booking table to use. GetText and GetTextForDataTable return the text of
 * the class's own CustomSettingCondition attribute.
 */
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
using Ninject;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// This condition checks if an account exists forr every row of the Booking line items / Posting line items.
    /// </summary>
    [Obsolete("Use BookingTableToUse and AccountsExist")]
    [CustomSettingCondition("Einzelpositionen vollständig mit Sachkonten", "", CustomSettingControlType.None, "Alle Einzelpositionen sind vollständig durch Training erkannt und haben ein Sachkonto zugeordnet")]
    public class AccountsExistForLineItems : BookingConditionLineItemBase
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AccountsExistForLineItems));

        /// <summary>
        /// Checks the condition.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="internalResult">The internal result.</param>
        /// <returns>True if the condition is met, false else</returns>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // Any exception in a lookup or check is logged through _log, and the method then
            // returns false, so only a fully successful run reaches the BookingTableToUse
            // assignment.
            try
            {
                // The prefix is set before any WriteLog call of this run.
                this.MessagePrefix = "Buchungskonten zu Einzelpositionen:";

                // Services come from the shared Ninject kernel instance. The table definition
                // found here is needed later by IsDataRow.
                var lineItemServ = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                var lineItemTables = lineItemServ.GetTables();
                var lineItemTable = lineItemTables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (lineItemTable == null)
                {
                    this.WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, "Error");
                    return false;
                }
                var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // The field's Name, not its internal name, is the key for both the column lookup
                // and the cell lookups below.
                var accountField = fieldService.GetFieldByInternalName("PostingAccount");
                if (accountField == null)
                {
                    this.WriteLog(BookingConditions.Constants.Feld_fuer_Sachkonto_nicht_definiert, "Error");
                    return false;
                }                

                // This is the line-item table on the container argument, not
                // BookingTableFromAmounts.
                LineItemDataTable bookingTable = container.BookingTableFromLineItems;
                if (bookingTable == null)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_Positionsdaten_nicht_vorhanden, "Error");
                    return false;
                }
                if (bookingTable.Rows.Count == 0)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_keine_Zeilen, "Error");
                    return false;
                }
                // Any LineItemRecognitionSource other than Table fails the condition, even when
                // every row has an account.
                if (bookingTable.RecognitionSource != LineItemRecognitionSource.Table)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_falsche_Quelle, "Error");
                    return false;
                }
                //end of initializations

                var accountColumn = bookingTable.Columns[accountField.Name];
                // A missing column is reported on its own, so the message does not point to a row.
                if (accountColumn == null)
                {
                    this.WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, accountField.Name), "Error");
                    return false;
                }
                foreach (var row in bookingTable.Rows)
                {
                    // Rows that IsDataRow rejects for this table definition need no account. If
                    // every row is skipped, the loop passes.
                    if (!IsDataRow(row, lineItemTable))
                        continue;

                    var account = row[accountField.Name];
                    // A cell counts as missing when it is absent or its InternalValue is null, and
                    // the first such row ends the check. The message shows row.Index + 1, so index
                    // 0 is reported as row 1.
                    if (account == null || account.InternalValue == null)
                    {
                        this.WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, accountField.Name), "Error");
                        return false;
                    }
                }

                // Gross is resolved only after the account loop, so a missing account is reported
                // even when Gross is not configured.
                var grossField = fieldService.GetFieldByInternalName("Gross");

                if (grossField == null)
                {
                    this.WriteLog(BookingConditions.Constants.Feld_fuer_Bruttobetrag_nicht_definiert, "Error");
                    return false;
                }

                decimal grossAmount = 0;
                decimal grossLineItems = 0;
                // TableAmountAndGrossEqual is inherited. On a mismatch its two out values fill the
                // message's placeholders, grossAmount first, then grossLineItems.
                if (!TableAmountAndGrossEqual(grossField, bookingTable, out grossAmount, out grossLineItems))
                {
                    var msg = string.Format(BookingConditions.Constants.Betraege_aus_Tabellen_passen_nicht, grossAmount, grossLineItems);
                    this.WriteLog(msg, "Error");
                    return false;
                }

                this.WriteLog(BookingConditions.Constants.Sachkonto_fuer_jede_Postionszeile, "Success");
                // The choice is written to the base class's DocumentContainer, not to the
                // container argument read above.
                base.DocumentContainer.BookingTableToUse = BookingTableToUse.LineItems;
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            // This line is reached only after an exception; every other path returns inside the
            // try.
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
            // Only the exact runtime type matches; base or derived types return false.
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
            // Takes the first CustomSettingCondition attribute on the runtime type, with inherited
            // attributes included. ElementAt(0) throws if there is none.
            object[] attributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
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
            // Returns the same text as GetText, whatever field names or condition are passed in.
            object[] attributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }
    }
}
