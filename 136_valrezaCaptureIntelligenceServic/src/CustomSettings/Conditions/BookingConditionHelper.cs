/*
 * Evaluates booking conditions for custom-setting rules on a captured document.
 * BookingConditionHelper sums a line-item column and compares that sum with a recognised gross
 * amount. CostCentres2Exists, MaxDocumentAgeReached and ERPLineItemsCompleteByReference each
 * implement CheckCondition, which returns true only when its condition holds. They log their
 * outcome under the MessagePrefix they set. Exceptions thrown inside the try blocks are logged and
 * turned into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    public class BookingConditionHelper
    {
        /// <summary>
        /// Adds up the decimal values of the named column over all rows and returns the total, or 0
        /// when nothing qualifies. A row is subtracted instead of added when its DebitAndCreditSign
        /// cell holds a value row with key "S". For example, rows of 100 unsigned and 30 marked "S"
        /// give 70.
        /// </summary>
        public decimal GetColumnSum(CaptureThis.Common.Recognition.LineItems.LineItemDataTable table, string columnName)
        {
            decimal result = 0;
            var dsColumn = table.GetColumnByInternalNameOrName("DebitAndCreditSign");

            // Only line item types whose InternalName is "Data" count. The ids are collected once
            // before the loop.
            var li = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.ILineItemTypeService>();
            var validlineItems = li.GetLineItemTypes().Where(x => x.InternalName == "Data").Select(x => x.Id).ToList();

            foreach (var row in table.Rows)
            {
                var cell = row[columnName];
                if (cell == null)
                    continue;

                // A cell with text but no InternalValue has its text parsed and written back into
                // the cell, so later readers see the parsed value. If parsing yields null, the row
                // is skipped.
                if (cell.InternalValue == null)
                {
                    if (!string.IsNullOrWhiteSpace(cell.Text))
                    {
                        _log.WarnFormat("InternalValue for {0} not set!", cell.Text);
                        cell.InternalValue = valreza.AF.Common.Parser.DecimalNullParser.Parse(cell.Text);
                    }

                    if (cell.InternalValue == null)
                        continue;
                }

                var value = valreza.AF.Common.Parser.DecimalNullParser.Parse(cell.InternalValue);
                if (!value.HasValue)
                {
                    continue;
                }

                // Rows with a LineItemTypeId of 0 or less are still summed. Only positive ids that
                // are not "Data" types are skipped.
                if (row.LineItemTypeId > 0 && !validlineItems.Contains(row.LineItemTypeId))
                    continue;

                bool negative = false;
                if (dsColumn != null)
                {
                    var cellDsColumn = row.GetCellByColumn(dsColumn);
                    var validityRow = cellDsColumn?.InternalValue as CaptureThis.Common.Recognition.IValueRow;
                    if (validityRow != null && validityRow.Key == "S")
                        negative = true;
                }

                if (negative)
                {
                    result -= value.Value;
                }
                else
                {
                    result += value.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when the PostingGross column sum matches the gross field within the
        /// tolerance. Both amounts are passed back through the out parameters. They stay 0 when the
        /// gross field or its value is null.
        /// </summary>
        public bool TableAmountAndGrossEqual(CaptureThis.Common.Recognition.LineItems.LineItemDataTable table, out decimal grossByField,
            out decimal calculatedGross, DocumentField grossResult, decimal tolerance, Doctype recognizedDoctype)
        {
            grossByField = 0;
            calculatedGross = 0;
            if (grossResult?.InternalValue == null)
                return false;

            // An unboxing cast, so the InternalValue must be a boxed decimal or this throws
            // InvalidCastException.
            grossByField = (decimal) grossResult.InternalValue;

            var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IFieldService>();
            var postingGrossField =
                fieldService.GetFieldByInternalName("PostingGross");
            calculatedGross = GetColumnSum(table, postingGrossField.Name);

            // For credit notes both sides are compared as magnitudes. A gross of -119 and a column
            // sum of 119 therefore count as equal.
            if (recognizedDoctype != null && recognizedDoctype.StandardDoctype.IsCreditNote())
            {
                grossByField = Math.Abs(grossByField);
                calculatedGross = Math.Abs(calculatedGross);
            }

            if (MathExtensions.IsSimilar(calculatedGross, grossByField, tolerance))
            {
                return true;
            }

            // Reached when only the signs differ, such as -119 against 119 on a document that is
            // not a credit note. It still returns false, after a one-time break if a debugger is
            // attached.
            if (Math.Abs(grossByField).IsSimilar(Math.Abs(calculatedGross), tolerance))
            {
                CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                    "Beträge sollten ok sein. Dokumenttyp falsch?");
                return false;
            }

            return false;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(BookingConditionHelper));
    }

    [CustomSettingCondition("Kostenstellen 2 vorhanden", "",
        CustomSettingControlType.Expander,
        "Jedem zu buchenden Betrag ist eine Kostenstelle 2 zugeordnet")]
    public class CostCentres2Exists : BookingConditionBase
    {
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            // The prefix is set before Check runs so that messages written during the check carry
            // it. Whether the condition holds is decided entirely by the base class's Check for
            // the "CostCentre2" field.
            this.MessagePrefix = "Kostenstellen 2 vorhanden";
            bool result = false;
            result = Check(container, "CostCentre2");
            return result;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CostCentres2Exists));
    }

    [CustomSettingCondition("Dokument Alter erreicht", "",
        CustomSettingControlType.Expander,
        "Maximales Dokument Alter wurde erreicht")]
    public class MaxDocumentAgeReached : Learning.Core.IServices.CaptureIntelligence.CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MaxDocumentAgeReached));

        public MaxDocumentAgeReached()
        {
            this.MessagePrefix = "Dokument Alter erreicht";
        }

        /// <summary>
        /// Returns true once the document is older than the profile's maximum age in days. A
        /// setting of 0 (the default) or below disables the check and returns false.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            try
            {
                var maxDocumentAgeInDays = Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.DARKPROCESSING_MAX_DOCUMENT_AGE_IN_DAYS, 0.0M);
                if (maxDocumentAgeInDays > 0)
                {
                    // Uses the container's creation time unless a "CreationTime" field holds a
                    // DateTime, which then takes precedence.
                    var CreationTime = container.PropCreationTime;
                    var field = container.GetFieldByInternalName("CreationTime");
                    if (field != null && field.InternalValue != null)
                    {
                        var res = field.InternalValue;
                        if (res is DateTime val)
                        {
                            CreationTime = val;
                        }
                    }

                    // Creation times before the year 2010 are treated as invalid. The method logs
                    // an error and returns false without comparing ages.
                    if (CreationTime.Year < 2010)
                    {
                        WriteLog($"Creation Date {CreationTime} of Document is false", "Error");
                        return false;
                    }

                    // With a 30-day limit, the result becomes true as soon as the current time
                    // passes creation time plus 30 days.
                    var date = CreationTime.AddDays((double) maxDocumentAgeInDays);
                    var now = DateTime.Now;
                    var result = date < now;

                    if (result)
                    {
                        WriteLog("Maximales Alter {0} Tage für das Dokument erreicht ({1} < {2})",
                            new[]
                            {
                                maxDocumentAgeInDays.ToString(), CreationTime.ToStringByDefaultFormat(),
                                now.ToStringByDefaultFormat()
                            }, "Info", "", "");
                    }
                    else
                    {
                        // The not-reached case is logged as an Error with the ERP issue class and
                        // resolve action, even though the method simply returns false.
                        WriteLog("Maximales Alter {0} Tage für das Dokument nicht erreicht ({1} < {2})",
                            new[]
                            {
                                maxDocumentAgeInDays.ToString(), CreationTime.ToStringByDefaultFormat(),
                                now.ToStringByDefaultFormat()
                            }, "Error", "ERP",
                            Learning.Domain.Entities.Log.DocumentIssueConstants.ERP_ResolveAction);
                    }

                    return result;
                }

                return false;
            }
            catch (Exception x)
            {
                _log.Error(x);
                WriteLog(x.ToString(), "Error");
                return false;
            }
        }

        /// <summary>
        /// Matches only this exact type; subclasses are not treated as relevant.
        /// </summary>
        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType())
                return true;

            return false;
        }

        public override string GetText(string settings)
        {
            // Reads the Text of the first CustomSettingConditionAttribute, inherited ones
            // included. ElementAt(0) throws if the type carries none.
            var attributes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var attr = (CustomSettingConditionAttribute) attributes.ElementAt(0);
            return attr.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames,
            CustomSettingCondition condition)
        {
            var attributes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var attr = (CustomSettingConditionAttribute) attributes.ElementAt(0);
            return attr.Text;
        }
    }

    [CustomSettingCondition("ERP-Positionen vollständig", "",
        CustomSettingControlType.Expander,
        "Geladene ERP-Tabelle ist vollständig (Prüfung durch eingestellte Referenz)")]
    public class ERPLineItemsCompleteByReference : LineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ERPLineItemsCompleteByReference));

        public ERPLineItemsCompleteByReference()
        {
            this.MessagePrefix = Translation.TranslationKeys.ERP_Einzelpositionen_vollstaendig;
        }

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            // Restores the default prefix if it is blank when the check runs.
            if (string.IsNullOrWhiteSpace(this.MessagePrefix))
                this.MessagePrefix = Translation.TranslationKeys.ERP_Einzelpositionen_vollstaendig;

            try
            {
                // Only line-item tables whose InternalName is "CommoditiesManagementDelivered" are
                // passed to the base completeness check.
                var tables = container.LineItemData.Values.Where(x => x.InternalName == "CommoditiesManagementDelivered").ToList();
                var unmatchedItems = new List<string>();
                var result = AreLineItemTablesCompleteByReference(container, internalResult, tables, false, unmatchedItems);
                if (result)
                {
                    // On success, the commodities management table is selected as the booking
                    // table to use. On failure or exception the selection is left as it was.
                    DocumentContainer.BookingTableToUse = BookingTableToUse.CommoditiesManagement;
                }

                return result;
            }
            catch (Exception x)
            {
                _log.Error(x);
                this.WriteLog(x.ToString(), "Error");
                return false;
            }
        }
    }
    
}
