/*
 * Add and Setup take RuleCondition inputs, and Check returns a list of LookupConditionResult for a
 * value of type T, tagged by a settable CheckType.
 */
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using System.Collections.Generic;

namespace valreza.Learning.Core.Services.Lookups.Checks
{
    public interface ICheckTypeAlgorithm<T>
    {
        CheckType CheckType { get; set; }

        List<LookupConditionResult> Check(T valueToTest);

        void Initialze();

        void Add(RuleCondition condition, LookupRule rule);

        void Setup(RuleCondition condition);
    }
}
