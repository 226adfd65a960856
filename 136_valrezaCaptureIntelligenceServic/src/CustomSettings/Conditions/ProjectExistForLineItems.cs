/*
 * Decides whether a document's booking table built from line items can be used, judged by project
 * assignment. It checks, in order, that the "Invoice Line Items" table definition and the Project
 * field are configured, that the table exists, has rows and came from table recognition, that
 * every row has a project value, that the Gross field exists, and that the inherited gross
 * comparison passes. Each failed check writes a prefixed log entry and returns false. On success,
 * line items become the booking table to use. The display methods return the text of the class's
 * CustomSettingCondition attribute.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Workflow.Core;
using System;
using System.Linq;
using System.Collections.Generic;
using Ninject;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// This condition checks if a project exists for every row of the Posting line items.
    /// </summary>
    [Obsolete("Use BookingTableToUse and ProjectExist")]
    [CustomSettingCondition("Einzelpositionen mit Projekt", "", CustomSettingControlType.None, "Alle Einzelpositionen sind einem Projekt zugeordnet")]
    public class ProjectExistForLineItems : BookingConditionLineItemBase
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProjectExistForLineItems));

        /// <summary>
        /// Checks the condition.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="internalResult">The internal result.</param>
        /// <returns>True if the condition is met, false else</returns>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // An exception anywhere below is logged and turns into a false result, so
            // BookingTableToUse is set only on a complete pass.
            try
            {
                // The prefix is set before the first WriteLog call of this run.
                this.MessagePrefix = "Projekt zu Einzelpositionen:";

                // The kernel singleton supplies the services. Only the presence of the "Invoice
                // Line Items" definition is tested here.
                var lineItemServ = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                var lineItemTables = lineItemServ.GetTables();
                var lineItemTable = lineItemTables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (lineItemTable == null)
                {
                    this.WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, "Error"); 
                    return false;
                }
                var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // The field's Name is the key for the column and cell lookups that follow.
                var projectField = fieldService.GetFieldByInternalName("Project");
                if (projectField == null)
                {
                    this.WriteLog(BookingConditions.Constants.Feld_fuer_Projekt_nicht_definiert, "Error"); 
                    return false;
                }

                // The line-item variant of the booking table is read from the container argument.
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
                // A table from any recognition source other than Table fails, even if every row
                // has a project.
                if (bookingTable.RecognitionSource != LineItemRecognitionSource.Table)
                {
                    this.WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_falsche_Quelle, "Error"); 
                    return false;
                }
                //end of initializations

                var projectColumn = bookingTable.Columns[projectField.Name];
                // A missing column fails before any row is read, with its own message.
                if (projectColumn == null)
                {
                    this.WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_vorhanden, projectField.Name), "Error"); 
                    return false;
                }
                // Each row in the table is checked, with no row filter, and the first row lacking
                // a project ends the loop.
                foreach (var row in bookingTable.Rows)
                {
                    var project = row[projectField.Name];
                    // A cell is missing when it is absent or its InternalValue is null. The
                    // message uses row.Index + 1, so index 2 is reported as row 3.
                    if (project == null || project.InternalValue == null)
                    {
                        this.WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, projectField.Name), "Error"); 
                        return false;
                    }
                }

                // Gross is looked up only after every row has passed, so project errors are
                // reported first.
                var grossField = fieldService.GetFieldByInternalName("Gross");
                if (grossField == null)
                {
                    this.WriteLog(BookingConditions.Constants.Feld_fuer_Bruttobetrag_nicht_definiert, "Error"); 
                    return false;
                }

                decimal grossAmount = 0;
                decimal grossLineItems = 0;
                // TableAmountAndGrossEqual comes from BookingConditionLineItemBase. Its out
                // values, grossAmount then grossLineItems, fill the error message on a mismatch.
                if (!TableAmountAndGrossEqual(grossField, bookingTable, out grossAmount, out grossLineItems))
                {
                    this.WriteLog(string.Format(BookingConditions.Constants.Betraege_aus_Tabellen_passen_nicht, grossAmount, grossLineItems), "Error"); 
                    return false;
                }

                this.WriteLog(BookingConditions.Constants.Projekt_fuer_jede_Positionszeile, "Success"); 
                // The result is stored on the base class's DocumentContainer, not on the container
                // argument.
                base.DocumentContainer.BookingTableToUse = BookingTableToUse.LineItems;
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            // Only the catch path falls through to here.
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
            // Only an exact type match counts; subclasses and base classes are not relevant.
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
            // Reads Text from the first CustomSettingCondition attribute, with inherited
            // attributes included. ElementAt(0) throws when the type carries none.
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
            // Returns the same text as GetText for any field names and condition.
            object[] attributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }
    }
}
