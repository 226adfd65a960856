/*
 * Decides whether a booking table with rows exists for the document and records which one later
 * steps should use. It first requires a table definition with internal name "AccountingTable" from
 * the line item service. It then checks the amounts-based table before the line-item-based table,
 * so when both have rows the amounts table wins. The choice is written to
 * container.BookingTableToUse as a side effect of returning true, and any exception is logged and
 * turned into false.
 */
using System;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    ///  Check: The Accounting table (LTF) is filled with at least one row
    /// </summary>
    [CustomSettingCondition("Buchungstabelle befüllt", "", CustomSettingControlType.Basic,
        "Die Buchungstabelle wurde mit mindestens einer Zeile befüllt")]
    public class AccountingTableIsFilled : BookingConditionBase
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(AccountingTableIsFilled));
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Buchungstabelle befüllt:";

                var tables = IoC_Kernel.Kernel.Instance.Get<ILineItemService>().GetTables();
                // Exact, case-sensitive match on the internal name; only the definition's presence
                // matters, its contents are not used afterwards.
                var accountingTable = tables.FirstOrDefault(c => c.InternalName == "AccountingTable");
                if (accountingTable == null)
                {

                    WriteLog(Constants.Buchungstabelle_nicht_definiert, null, LogEntry.LogEntryLevel.Error);
                    return false;
                }
                

                // A null table and a table with zero rows are treated the same and fall through to
                // the next candidate.
                if (container.BookingTableFromAmounts != null && container.BookingTableFromAmounts.Rows.Count > 0)
                {
                    container.BookingTableToUse = BookingTableToUse.Amounts;
                    return true;
                }
                
                if (container.BookingTableFromLineItems != null && container.BookingTableFromLineItems.Rows.Count > 0)
                {
                    container.BookingTableToUse = BookingTableToUse.LineItems;
                    return true;
                }

                // Reached only when neither table has rows; this error carries an automation
                // result and a resolve action, unlike the missing-definition error above.
                WriteLog(Constants.Buchungstabelle_nicht_vorhanden, null, LogEntry.LogEntryLevel.Error,
                    AutomationResult.BUT, ResolveAction.BUT_Check_ExportRules_TablesTraining);
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions from the service lookup or the tables are swallowed here, so callers
                // see a plain false.
                _log.Error(ex);
            }

            return false;
        }
    }
}
