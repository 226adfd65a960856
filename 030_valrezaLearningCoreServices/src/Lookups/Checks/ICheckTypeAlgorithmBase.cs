/*
 * Non-generic counterpart of ICheckTypeAlgorithm<T>: values arrive as object, Initialze has an
 * overload taking throwOnError, and there is no CheckType property.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Core.Services.Lookups.Checks
{
    public interface ICheckTypeAlgorithmBase
    {
        List<LookupConditionResult> Check(object value);

        void Initialze();

        void Initialze(bool throwOnError);

        void Add(RuleCondition condition, LookupRule rule);

        void Setup(RuleCondition condition);

        /// <summary>
        /// Finds the matched value of the condition.
        /// </summary>
        List<string> GetMatchedValueFromCondition(object value);
    }
}
