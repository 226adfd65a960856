/*
 * Provides a shared check that every data row of the document's booking table has a value for a
 * given field, plus the line item tolerance read from the profile. Check takes a field's internal
 * name and runs its steps in a fixed order: booking table present, field defined, table not empty,
 * column present, table definition found, then every data row filled. Each failed step logs its
 * own message, mostly with an issue class and resolve action, and returns false at once.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Linq;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using Constants = valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions.Constants;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    public abstract class BookingConditionBase : DarkProcessingBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(BookingConditionBase));

        public bool Check(DocumentContainer documentContainer, string internalFieldName)
        {
            var valid = false;
                
            // Callers can name any field; the result of the booking table check is returned
            // directly.
            valid = CheckBookingTable(documentContainer, internalFieldName);
                
            return valid;
        }

        private bool CheckBookingTable(DocumentContainer documentContainer, string internalFieldName)
        {
            var lineItemDataTable = documentContainer.BookingTable;
            if (lineItemDataTable == null)
            {
                // When HideDocumentIssueClassInLog is set, the missing-table message is logged
                // without an issue class or resolve action.
                if (HideDocumentIssueClassInLog)
                {
                    WriteLog(Constants.Datenquelle_Buchungstabelle_nicht_definiert, null, SeverityConstants.Error);
                }
                else
                {
                    WriteLog(Constants.Datenquelle_Buchungstabelle_nicht_definiert, null, SeverityConstants.Error,
                    "KU", DocumentIssueConstants.KU_ResolveAction_2);
                }
                
                return false;
            }

            // The field definition must be resolved before the column lookup, which uses its Name
            // while the messages report its InternalName.
            var _fieldService = Kernel.Instance.Get<IFieldService>();
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null)
            {
                WriteLog(Constants.Feld_fuer_p0_nichtdefiniert, new String[] { internalFieldName }, SeverityConstants.Error,
                    "KU", ResolveAction.KU_Feld_Doktyp);
                return false;
            }

            // An empty table fails here, so the row loop below can never pass on zero rows.
            if (lineItemDataTable.Rows.Count == 0)
            {
                WriteLog(Constants.Buchungstabelle_aus_Kopfdaten_keine_Zeilen, null, SeverityConstants.Error,
                    "TU", ResolveAction.TU_BookingTableAmountEmpty);
                return false;
            }

            var col = lineItemDataTable.Columns[field.Name];

            if (col == null)
            {
                // The issue class is derived from the field's internal name, so different fields
                // can be routed to different classes.
                var issueClass = DocumentIssueMapper.GetDocumentIssueClass(field.InternalName);
                WriteLog(Constants.Spalte_p0_nicht_in_Tabelle_p1, new string[] { field.InternalName, lineItemDataTable.InternalName }, SeverityConstants.Error, issueClass,
                         ResolveAction.SKKTKOPR_NotInBookingTable);
                return false;
            }

            var lineItemService = Kernel.Instance.Get<ILineItemService>();

            var tables = lineItemService.GetTables();
            // The definition is matched by the data table's own InternalName; here it is needed
            // only so IsDataRow can tell data rows from other rows.
            var lineItem = tables.FirstOrDefault(c => c.InternalName == lineItemDataTable.InternalName);
            if (lineItem == null)
            {
                WriteLog(Constants.Positionsdatentabelle_nicht_definiert, SeverityConstants.Error);
                return false;
            }

            // Non-data rows are skipped. The first data row with no cell or a null InternalValue
            // fails the check and is reported with a one-based number, so Index 2 is row 3.
            foreach (var row in lineItemDataTable.Rows)
            {
                if (!row.IsDataRow(lineItem))
                {
                    continue;
                }

                var cell = row[field.Name];
                if (cell == null || cell.InternalValue == null)
                {
                    var rowIndex = (row.Index + 1).ToString();
                    var issueClass = DocumentIssueMapper.GetDocumentIssueClass(field.InternalName);
                    WriteLog(Constants.Zeile_p0_Tabelle_p1_Feld_p2_nicht_vorhanden, new string[] { rowIndex, lineItemDataTable.InternalName, field.InternalName }, SeverityConstants.Error, issueClass,
                     ResolveAction.SKKTKOPR_NotInBookingTable);
                    return false;
                }
            }

            WriteLog(Constants.Einzelpositionen_vollstaendig_mit_p0, new string[] { field.InternalName }, SeverityConstants.Success);
            return true;
        }

        protected decimal GetToleranceForLineItems()
        {
            // Falls back to 0.03 when the profile has no value; BookingConditionLineItemBase
            // passes this tolerance to the gross comparison.
            decimal tolerance = Profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_LINEITEM_TOLERANCE, (decimal)0.03);
            return tolerance;
        }
    }
}
