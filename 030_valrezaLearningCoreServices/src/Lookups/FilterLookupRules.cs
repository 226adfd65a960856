/*
 * Narrows a list of lookup rules to those whose conditions agree with a document's final
 * recognition results. Rules are first deduplicated by Id. Field definitions come from the Ninject
 * kernel, and four values are then read once per document: external client number, sender group,
 * supplier reference Id and doctype. A field the rule has no condition for does not reject it;
 * only an explicit mismatch does. Failures are logged instead of thrown, so a failure returns the
 * rules accepted up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.Lookups
{
    public class FilterLookupRules
    {

        private static readonly ILog _log = LogManager.GetLogger(typeof (FilterLookupRules));

        /// <summary>
        /// Keeps the first rule for each Id, in order of first appearance. Each Id rescans the
        /// whole list.
        /// </summary>
        public List<LookupRule> DistinctByRuleId(List<LookupRule> allRules)
        {
            var ruleIds = allRules.Select(x => x.Id).Distinct().ToList();
            var rules = new List<LookupRule>();
            foreach (var ruleId in ruleIds)
            {
                var firstRule = allRules.First(x => x.Id == ruleId);
                rules.Add(firstRule);
            }
            return rules;
        }

        public List<LookupRule> FilterRulesByDocumentValues(List<LookupRule> allRules, RecognitionDocument recognitionDocument)
        {
            var resultRules = new List<LookupRule>();
            try
            {
                allRules = DistinctByRuleId(allRules);

                var d = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var doctypeFields = d.GetDoctypeFields();
                var extCltNumField = d.GetFieldByInternalName("ExternalClientNumber");
                var senderGroupField = d.GetFieldByInternalName("SenderGroup");
                var suppRefIdField = d.GetFieldByInternalName("SupplierRefId");

                var doctypeResult = recognitionDocument.GetFinalResultByInternalName("Doctype");
                var extCltResult = recognitionDocument.GetFinalResult(extCltNumField);
                var sendergroupResult = recognitionDocument.GetFinalResult(senderGroupField);
                var suppRefResult = recognitionDocument.GetFinalResult(suppRefIdField);

                foreach (var rule in allRules)
                {
                    try
                    {
                        var ruleConditions = rule.RuleConditions;

                        // CheckField returns null when the rule has no condition for the field,
                        // and the comparison with false lets such rules pass; e.g. a rule with
                        // only a sender group condition is decided by that field and the doctype
                        // check.
                        if (CheckField(extCltResult, ruleConditions, extCltNumField) == false) continue;
                        if (CheckField(sendergroupResult, ruleConditions, senderGroupField) == false) continue;
                        if (CheckField(suppRefResult, ruleConditions, suppRefIdField) == false) continue;
                        if (!CheckDoctype(doctypeResult, ruleConditions, doctypeFields)) continue;

                        resultRules.Add(rule);
                    }
                    catch (Exception ex)
                    {
                        // The failing rule is left out, but the remaining rules are still checked.
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return resultRules;
        }

        /// <summary>
        /// The first doctype field that yields a decision settles the result; fields with no
        /// matching condition are passed over. A null field, an empty list or no decision at all
        /// accepts the rule.
        /// </summary>
        private static bool CheckDoctype(CaptureThis.Common.Recognition.RecognitionResult recognitionResult, ISet<RuleCondition> ruleConditions, IEnumerable<Field> fields)
        {
            if (fields.Any())
            {
                foreach (var field in fields)
                {
                    if (field == null)
                        return true;

                    var result = CheckField(recognitionResult, ruleConditions, field);
                    if (result == true)
                        return true; //true good on fist matching doctype
                    if (result == false)
                        return false; //faltse on first - ignore other
                }
            }

            return true;
        }

        /// <summary>
        /// check for match and return if found true, if field exist but not match false, and if field unknown null
        /// </summary>
        /// <param name="recognitionResult"></param>
        /// <param name="ruleConditions"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static bool? CheckField(CaptureThis.Common.Recognition.RecognitionResult recognitionResult, ISet<RuleCondition> ruleConditions, Field field)
        {
            // A condition is chosen when its FieldId matches the field, or the positive FieldId of
            // the result. Only the first such condition in set order is judged.
            var condition = ruleConditions.FirstOrDefault(x => x.FieldId == field.Id || (recognitionResult != null) && recognitionResult.FieldId > 0 && x.FieldId == recognitionResult.FieldId);                
            if (condition == null)
                return null;

            var returnValue = Check(recognitionResult, condition);
            return returnValue;
        }

        /// <summary>
        /// check to find matching values
        /// </summary>
        /// <param name="recognitionResult"></param>
        /// <param name="ruleCondition"></param>
        /// <returns></returns>
        private static bool Check(CaptureThis.Common.Recognition.RecognitionResult recognitionResult, RuleCondition ruleCondition)
        {
            // A missing result, or one with neither text nor internal value, fails every check
            // type, NotEquals and ContainsNot included.
            if (recognitionResult != null && (!String.IsNullOrWhiteSpace(recognitionResult.Text) || recognitionResult.InternalValue != null))
            {
                var condRearch = ruleCondition.CheckValue;
                var condRearchType = ruleCondition.CheckType;
                var recVal = recognitionResult.Text;
                // A match on either the text or the internal value's string form counts.
                var recValInt = recognitionResult.InternalValue?.ToString() ?? "";

                if (condRearchType == CaptureThis.Common.Lookup.CheckType.Equal)
                {
                    if (condRearch == recVal || condRearch == recValInt)
                    {
                        return true;
                    }
                }
                else if (condRearchType == CaptureThis.Common.Lookup.CheckType.NotEquals)
                {
                    // The value must differ from both forms; e.g. CheckValue 'A' with text 'A' and
                    // internal value 'B' fails.
                    if (condRearch != recVal && condRearch != recValInt)
                    {
                        return true;
                    }
                }
                else if (condRearchType == CaptureThis.Common.Lookup.CheckType.Contains)
                {
                    if (condRearch == recVal || condRearch == recValInt)
                    {
                        return true;
                    }
                    else
                    {
                        // Line breaks become comma separators; e.g. 'A\r\nB, C' becomes 'A\r, B,
                        // C', and trimming each piece yields A, B and C. A null CheckValue throws
                        // here, and FilterRulesByDocumentValues then drops the rule.
                        condRearch = condRearch.Trim('\r', '\n').Replace("\n", ", ").Replace(Environment.NewLine, ", "); //remove end of line character for split 
                        var items = condRearch.Split(',').ToList();
                        foreach (var item in items)
                        {
                            if (item.Trim() == recVal || item.Trim() == recValInt)
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (condRearchType == CaptureThis.Common.Lookup.CheckType.ContainsNot)
                {
                    // ContainsNot is the reverse of Contains: an exact or list match rejects the
                    // rule, and no match accepts it.
                    if (condRearch == recVal || condRearch == recValInt)
                    {
                        return false;
                    }
                    else
                    {
                        condRearch = condRearch.Trim('\r', '\n').Replace("\n", ", ").Replace(Environment.NewLine, ", "); //remove end of line character for split 
                        var items = condRearch.Split(',').ToList();
                        foreach (var item in items)
                        {
                            if (item.Trim() == recVal || item.Trim() == recValInt)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                else
                {
                    // This applies only when a value is present.
                    return true; // unknown CheckType
                }
            }

            // Also reached when Equals, NotEqual or Contains find no match.
            return false;
        }
    }
}
