/*
 * Condition that passes when the document's line item tables can be obtained and are complete by
 * the base class's reference check, and on success marks line items as the booking table to use.
 * Any exception is written both to the class logger and to the condition log, and the check then
 * fails.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Workflow.Core;
using System;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Einzelpositionen vollständig", "", CustomSettingControlType.None, "Tabellen sind durch Training erkannt und vollständig (Prüfung durch eingestellte Referenz)")]
    public class LineItemsCompleteByReferenceAndFromTraining : LineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemsCompleteByReferenceAndFromTraining));

        public LineItemsCompleteByReferenceAndFromTraining()
        {
            MessagePrefix = TranslationKeys.Einzelpositionen_vollstaendig;
        }

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // The constructor sets the prefix, but it is restored here if it is empty or
            // whitespace at call time.
            if (string.IsNullOrWhiteSpace(MessagePrefix))
                MessagePrefix = TranslationKeys.Einzelpositionen_vollstaendig;
            try
            {
                // Returns false without any completeness check when no line item tables can be
                // obtained.
                if (!GetLineItemDataTables(container, internalResult, out var tables))
                    return false;

                var fieldsMissing = new System.Collections.Generic.List<string>();
                var result = AreLineItemTablesCompleteByReference(container, internalResult, tables, false, fieldsMissing);
                if (result)
                {
                    // Set only on success; a failed check leaves the previous choice untouched.
                    DocumentContainer.BookingTableToUse = Workflow.Core.BookingTableToUse.LineItems;
                }

                return result;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                WriteLog(exc.ToString(), "Error");
            }

            return false;
        }
    }
}
