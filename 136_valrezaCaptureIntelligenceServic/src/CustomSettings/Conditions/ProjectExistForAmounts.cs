using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition.LineItems;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using Ninject;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// This condition checks if a project is assigned to all each amount.
    /// </summary>
	[Obsolete("Use BookingTableToUse and ProjectExist")]
    [CustomSettingCondition("Projekt zu Endbeträgen vorhanden", "", CustomSettingControlType.None, "Allen erkannten Endbeträgen ist ein Projekt zugeordnet")]
    public class ProjectExistForAmounts : BookingConditionBase
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProjectExistForAmounts));

        /// <summary>
        /// Checks the condition.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="internalResult">The internal result.</param>
        /// <returns>True if the condition is met, false else</returns>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // Exceptions are logged and become a false result.
            try
            {
                this.MessagePrefix = "Projekt zu Endbeträgen:";

                var lineItemServ = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                var lineItemTables = lineItemServ.GetTables();
                // The booking table definition is only checked for presence; the first match by
                // internal name is taken.
                var lineItemTable = lineItemTables.FirstOrDefault(c => c.InternalName == "AccountingTable");
                if (lineItemTable == null)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_definiert, "Error"); 
                    return false;
                }

                var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var projectField = fieldService.GetFieldByInternalName("Project");

                if (projectField == null)
                {
                    this.WriteLog("Das Feld für Projekt ist nicht definiert.", "Error");
                    return false;
                }

                // Only the table built from the final amounts is checked, and its total is not
                // compared with the gross amount.
                LineItemDataTable bookingTable = container.BookingTableFromAmounts;
                if (bookingTable == null)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_nicht_vorhanden, "Error"); 
                    return false;
                }
                // An empty table fails, so the check never passes merely because there is nothing
                // to inspect.
                if (bookingTable.Rows.Count == 0)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_keine_Zeilen, "Error"); 
                    return false;
                }
                //end of initializations

                var projectColumn = bookingTable.Columns[projectField.Name];
                if (projectColumn == null)
                {
                    this.WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, projectField.Name), "Error"); 
                    return false;
                }
                // Every row needs a project; the first row without one ends the check.
                foreach (var row in bookingTable.Rows)
                {
                    var project = row[projectField.Name];
                    // A null InternalValue counts as missing, just like an absent cell.
                    if (project == null || project.InternalValue == null)
                    {
                        // The row number in the message is one based.
                        this.WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, projectField.Name), "Error"); 
                        return false;
                    }
                }

                this.WriteLog("Für jede Buchungszeile ist ein Projekt vorhanden", "Success"); 
                // The amount table is set only on success; on failure the earlier choice stays.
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
