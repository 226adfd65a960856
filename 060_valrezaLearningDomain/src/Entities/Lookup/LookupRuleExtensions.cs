/*
 * Extension helpers for LookupRule. ToDummy projects a rule into the lighter
 * LookupRuleDummyForAdmin. The AddCondition and AddOutput overloads check their arguments, build a
 * condition or an output mapping and return the same rule, so calls can be chained. The string
 * helpers take a FullNameForSearch apart: it is split first on SearchFieldSeparator into one piece
 * per condition, then each piece is split on SearchValueSeparator into field key, operator and
 * value.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Lookup;
using valreza.Data;

namespace valreza.Learning.Domain.Entities.Lookup
{
    public static class LookupRuleExtensions
    {
        public const string SearchFieldSeparator = "|";
        public const string SearchValueSeparator = ":";

        /// <summary>
        /// Copies status, names, ChangedBy, priority and the table's Id. Id and ClientId are not
        /// set, so the dummy's Id stays 0. LookupTable must be non-null because its Id is read.
        /// </summary>
        public static LookupRuleDummyForAdmin ToDummy(this LookupRule rule)
        {
            if (rule == null) throw new ArgumentNullException("rule");

            LookupRuleDummyForAdmin ret = new LookupRuleDummyForAdmin();
            ret.Status = rule.Status;
            ret.ShortNameForDisplay = rule.ShortNameForDisplay;
            ret.FullNameForDisplay = rule.FullNameForDisplay;
            ret.FullNameForSearch = rule.FullNameForSearch;
            ret.ChangedBy = rule.ChangedBy;
            ret.LookupTableId = rule.LookupTable.Id;
            ret.Prio = rule.Prio;
            return ret;
        }

        public static LookupRule AddCondition(this LookupRule lookupRule, int fieldId, CheckType checkType,
            string checkValue = null)
        {
            if (lookupRule == null) throw new ArgumentNullException("lookupRule");

            // Field IDs must be positive. The value check applies only when
            // checkType.RequiresCheckValue() reports true, and then a null, empty or whitespace
            // value is rejected.
            if (fieldId <= 0)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (checkType.RequiresCheckValue() && string.IsNullOrWhiteSpace(checkValue))
            {
                throw new ArgumentOutOfRangeException("checkValue", string.Format("checkValue for {0} must be set", checkType));
            }

            RuleCondition condition = new RuleCondition();
            condition.FieldId = fieldId;
            condition.CustomSettingImpl = null;
            condition.CheckType = checkType;
            condition.CheckValue = checkValue;
            condition.IsActive = true;
            lookupRule.RuleConditions.Add(condition);

            return lookupRule;
        }

        /// <summary>
        /// Builds a custom condition with no field: the type name goes into CustomSettingImpl and
        /// the bool is stored as the text "True" or "False".
        /// </summary>
        public static LookupRule AddCondition(this LookupRule lookupRule, string customConditionTypeName, bool checkValue = true)
        {
            if (lookupRule == null) throw new ArgumentNullException("lookupRule");

            if (string.IsNullOrWhiteSpace(customConditionTypeName)) throw new ArgumentNullException("customConditionTypeName");

            RuleCondition condition = new RuleCondition();
            condition.FieldId = null;
            condition.CustomSettingImpl = customConditionTypeName;
            condition.CheckType = CheckType.Custom;
            condition.CheckValue = checkValue.ToString();
            condition.IsActive = true;
            lookupRule.RuleConditions.Add(condition);

            return lookupRule;
        }


        public static LookupRule AddOutput(this LookupRule lookupRule, int fieldId, string outputValue)
        {
            if (lookupRule == null) throw new ArgumentNullException("lookupRule");

            if (fieldId <= 0)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }

            OutputMapping outputMapping = new OutputMapping();
            outputMapping.IsActive = true;
            outputMapping.FieldId = fieldId;
            outputMapping.OutputValue = outputValue;

            // The mapping goes into the single default group, which is created if the rule has
            // none; a rule with more than one group makes this throw OperationCanceledException.
            OutputMappingGroup mappingGroup = lookupRule.GetOrCreateDefaultOutputgroup();
            mappingGroup.OutputMappings.Add(outputMapping);

            return lookupRule;
        }
        public static string[] GetRuleConditions(this string fullNameForSearch)
        {
            // Example: "a:b:c|d:e:f" gives ["a:b:c", "d:e:f"]; empty pieces are kept, and a null
            // input string throws.
            string[] ret = fullNameForSearch.Split(new[] {SearchFieldSeparator}, StringSplitOptions.None);
            return ret;
        }
        public static string[] GetRuleConditionParts(this string ruleConditionFromFullNameForSearch)
        {
            string[] ret = ruleConditionFromFullNameForSearch.Split(new[] { SearchValueSeparator }, StringSplitOptions.None);
            // A value that contains the separator splits into more than three parts. These are
            // folded back so the value keeps its colons: "7:eq:10:30" becomes ["7", "eq",
            // "10:30"], with the first two trimmed. Exactly three parts are returned untrimmed,
            // and one or two parts are returned unchanged. The warning is logged only while a
            // debugger is attached.
            if (ret.Length != 3)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    _log.WarnFormatOrConsole("Fehler in FullNameForSearch-Condition? {0}", ruleConditionFromFullNameForSearch);
                }
                if (ret.Length > 3)
                {
                    string fieldIdKey = ret[0].Trim();
                    string checkOperator = ret[1].Trim();
                    string conditionValue = string.Join(":", ret, 2, ret.Length - 2);
                    return new[]{fieldIdKey, checkOperator, conditionValue};
                }
            }

            return ret;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof (LookupRuleExtensions));
        /// <summary>
        /// Out-parameter form. With at least three parts, the key and operator are trimmed, and the
        /// value is trimmed when there are exactly three. With fewer parts, all three outputs are
        /// set to empty strings, so malformed input throws no exception.
        /// </summary>
        public static void GetRuleConditionParts(this string ruleConditionFromFullNameForSearch,
               out string fieldIdKey, out string checkOperator, out string conditionValue
        )
        {
            string[] rci = LookupRuleExtensions.GetRuleConditionParts(ruleConditionFromFullNameForSearch);
            if (rci.Length >= 3)
            {
                fieldIdKey = rci[0].Trim();
                checkOperator = rci[1].Trim();
                if (rci.Length == 3)
                {
                    conditionValue = rci[2].Trim();
                }
                else
                {
                    _log.ErrorFormatOrConsole("Fehler in FullNameForSearch-Condition? {0}", ruleConditionFromFullNameForSearch);
                    conditionValue = string.Join(":", rci, 2, rci.Length - 2);
                }
            }
            else
            {
                fieldIdKey = "";
                checkOperator = "";
                conditionValue = "";
            }
        }

    }
}
