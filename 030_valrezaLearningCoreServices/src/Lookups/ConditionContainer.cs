/*
 * Selects and runs the comparison algorithms for a lookup rule condition on one field.
 * GetCheckTypeAlgorithm looks up the field through the Ninject kernel and picks a decimal,
 * date-time or string check from the field's assigned format providers and the requested check
 * type. Check runs every entry of the inherited CheckTypeContainers dictionary against one value
 * and merges their match results. GetMatchedValueFromCondition asks each container for candidate
 * matches and keeps only those that occur in the condition value.
 */
namespace valreza.Learning.Core.Services.Lookups
{
    using System.Linq;
    using valreza.AF.Common.Logging;
    using valreza.CaptureIntelligence.Services.FormatProvider;
    using valreza.CaptureThis.Common.Lookup;
    using valreza.Learning.Core.Services.Lookups.Checks;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Lookup;
    using valreza.AF.Common;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities;

    using Ninject;

    using System;
    using System.Collections.Generic;
    using valreza.Learning.Domain.Entities.Recognition;
    public class ConditionContainer : ConditionContainerBase
    {
        /// <summary>
        /// One logger is shared by all instances; it records failures swallowed in Check and
        /// GetMatchedValueFromCondition and the debug messages for non-matching conditions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConditionContainer));
        public int FieldId { get; set; }
        public bool IsString { get; set; }

        /// <summary>
        /// Selects in order: text-style check types use a string check; other check types use a
        /// decimal or date-time check for the first amount or date-time format found on a format
        /// field type; a Project value-list decimal field always uses a decimal check; anything
        /// else falls back to a string check.
        /// </summary>
        protected override ICheckTypeAlgorithmBase GetCheckTypeAlgorithm(RuleCondition condition, CheckType checkType)
        {
            // FieldIsNotLike is rejected here before any field lookup, so callers get
            // NotSupportedException with the check type name.
            if (checkType == CheckType.FieldIsNotLike)
                throw new NotSupportedException(checkType.ToString());

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // FieldId is nullable; a condition without a field id throws InvalidOperationException
            // on .Value.
            var field = fieldService.GetField(condition.FieldId.Value);
            foreach (var fieldType in field.FieldTypes)
            {
                var formatFieldType = fieldType as FormatFieldType;
                if (formatFieldType != null)
                {
                    // Pattern and equality checks stay string comparisons even on amount or date
                    // fields, so they skip the format search and fall through to the string check
                    // (or the Project rule below).
                    switch (checkType)
                    {
                        case CheckType.Like:
                        case CheckType.NotLike:
                        case CheckType.Contains:
                        case CheckType.ContainsNot:
                        case CheckType.StartsWith:
                        case CheckType.EndsWith:
                        case CheckType.Equal:
                        case CheckType.NotEquals:
                            break;
                        default:
                            {
                                foreach (var format in formatFieldType.AssignedFormats)
                                {
                                    // The provider types are compared exactly, so a subclass of
                                    // AmountFormatProvider or DateTimeFormatProvider does not
                                    // select the typed check.
                                    if (format.FormatProvider.GetType() == typeof(AmountFormatProvider))
                                    {
                                        return new DecimalCheck(field, checkType);
                                    }

                                    if (format.FormatProvider.GetType() == typeof(DateTimeFormatProvider))
                                    {
                                        return new DateTimeCheck(field, checkType);
                                    }
                                }
                            }

                            break;
                    }
                }
            }

            // Applies to every check type, including Like and Equal, when the field is the Project
            // field, has value lists and a decimal value type.
            if (field.InternalName == "Project" && field.ValueListIds.Any() && field.DotNetValueType == typeof(decimal))
            {
                return new DecimalCheck(field, checkType);
            }

            return new StringCheck(checkType);
        }

        /// <summary>
        /// Returns the union of all containers' results; an empty list means no container matched.
        /// A container that throws is logged and skipped, so the remaining containers are still
        /// evaluated.
        /// </summary>
        public List<LookupConditionResult> Check(object value)
        {
            var result = new List<LookupConditionResult>();

            foreach (var condTypeContainer in CheckTypeContainers)
            {
                try
                {
                    var temp = condTypeContainer.Value.Check(value);
                    // The non-match message is built only when debug logging is on or a debugger
                    // is attached.
                    if (_log.IsDebugEnabled || System.Diagnostics.Debugger.IsAttached)
                    {
                        if (!temp.Any())
                        {
                            _log.DebugFormat("Condition: {0} does not match for {1}", condTypeContainer.Value.CheckType, value);
                        }
                    }

                    result.AddRange(temp);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Both strings are lowercased, and a candidate is kept only if it is a substring of the
        /// lowercased condition value. Example: value "ABC" and condition "xAbcX" become "abc" and
        /// "xabcx"; a container returning "abc" keeps it. The HashSet drops duplicates across
        /// containers. Null or whitespace input, or any exception (such as a null conditionValue),
        /// yields an empty list.
        /// </summary>
        public List<string> GetMatchedValueFromCondition(string valueAsString, string conditionValue)
        {
            if (string.IsNullOrWhiteSpace(valueAsString))
                return new List<string>();

            try
            {
                valueAsString = valueAsString.ToLower();
                var conditionValueLowerCase = conditionValue.ToLower();
                var result = new HashSet<string>();
                foreach (var condTypeContainer in CheckTypeContainers.Values)
                {
                    var results = condTypeContainer.GetMatchedValueFromCondition(valueAsString);
                    foreach (var res in results)
                    {
                        if (conditionValueLowerCase.Contains(res))
                        {
                            result.Add(res);
                        }
                    }
                }
                return result.ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return new List<string>();
            }
        }

        public override string ToString()
        {
            // Reports the field id and how many check containers are registered.
            return string.Format("FieldId: {0}, CheckTypeContainers: {1}", this.FieldId, this.CheckTypeContainers.Count);
        }
    }
}
