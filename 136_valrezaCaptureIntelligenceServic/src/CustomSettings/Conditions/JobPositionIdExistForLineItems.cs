/*
 * Passes only when the document's order-position line-item table is complete and every data row in
 * it holds a job position id. It resolves the table definition and the "JobPositionId" field
 * through the Ninject kernel, finds the matching table in the container's line-item data, runs the
 * inherited completeness check, then scans the rows until one fails. Each missing piece logs an
 * error and returns false; an exception is written to the class logger and also yields false.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{

    [CustomSettingCondition("Einzelpositionen vollständig mit Eindeutiger Auftragspositionsnummer", "", CustomSettingControlType.Label, "Alle Rechnungspositionen sind vollständig und haben die Eindeutige Auftragspositionsnummer zugeordnet")]
    public class JobPositionIdExistForLineItems : OrderPositionsLineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(JobPositionIdExistForLineItems));
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            try
            {
                this.MessagePrefix = "Eindeutige Auftragspositionsnummer für Einzelpositionen:";

                // The table name depends on the document type and is matched against the
                // InternalName of each defined table.
                var internalTableName = GetPositionTableForDoctype();
                // Services are taken from the static kernel on every call, so it must be bound
                // before this runs; a missing binding throws into the catch and yields false.
                var lineItemTables = IoC_Kernel.Kernel.Instance.Get<ILineItemService>().GetTables();
                var lineItemTable = lineItemTables.FirstOrDefault(c => c.InternalName == internalTableName);
                if (lineItemTable == null)
                {
                    this.WriteLog(Constants.Positionsdatentabelle_nicht_definiert, "Error");
                    return false;
                }

                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName("JobPositionId");
                if (field == null)
                {
                    this.WriteLog(Constants.Feld_fuer_Eindeutige_Positionsnummer_nicht_definiert, "Error");
                    return false;
                }

                // Only the first container table carrying the defined table's Id is examined; any
                // later table with the same Id is ignored.
                var checkTable = container.LineItemData.Values
                    .FirstOrDefault(x => x.TableId == lineItemTable.Id);

                if (checkTable == null)
                {
                    this.WriteLog(Constants.Positionstabelle_nicht_vorhanden, "Error");
                    return false;
                }

                // Completeness is tested before the column lookup, so an incomplete table fails
                // here without reaching the per-row id check.
                var tableIsComplete = IsLineItemTableCompleteByReference(container, internalResult, checkTable, false);

                if (!tableIsComplete)
                {
                    return false;
                }

                // The column is looked up by the field's Name, not by "JobPositionId", so the
                // table's column must carry that name.
                var column = checkTable.Columns[field.Name];
                if (column == null)
                {
                    this.WriteLog(string.Format(Constants.Spalte_p0_nicht_in_Tabelle_p1, field.Name, checkTable.TableName), "Error");
                    return false;
                }

                foreach (var row in checkTable.Rows)
                {
                    if (!IsDataRow(row, lineItemTable)) continue; // Ist keine Datenzeile

                    // The first row without a position number ends the scan, so later rows are not
                    // checked.
                    if (!CheckRowForOrderPositionNo(row, field))
                    {
                        return false;
                    }
                }

                this.WriteLog(Constants.Positionsnummer_fuer_jede_Positionszeile, "Success");
                return true;

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; control falls to the final return false.
                _log.Error(ex);
            }

            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType()) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            var attributes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var attributes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }
    }
}
