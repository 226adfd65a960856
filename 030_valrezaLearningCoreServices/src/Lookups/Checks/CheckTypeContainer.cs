/*
 * Ties a FieldId and CheckType to one check algorithm and forwards adding conditions, checking a
 * value and fetching matched values to it.
 */
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using System.Collections.Generic;

namespace valreza.Learning.Core.Services.Lookups.Checks
{
    public class CheckTypeContainer
    {
        private ICheckTypeAlgorithmBase _checkTypeAlgorithm;
        public int? FieldId { get; set; }
        public CheckType CheckType { get; set; }

        public void AddCondition(RuleCondition condition, LookupRule rule)
        {
            // CheckTypeAlgorithm must be set first; while it is null, every forwarding call throws
            // NullReferenceException.
            _checkTypeAlgorithm.Add(condition, rule);
        }

        public ICheckTypeAlgorithmBase CheckTypeAlgorithm
        {
            get => _checkTypeAlgorithm;
            set => _checkTypeAlgorithm = value;
        }

        public List<LookupConditionResult> Check(object value)
        {
            return _checkTypeAlgorithm.Check(value);
        }

        public List<string> GetMatchedValueFromCondition(object value)
        {
            return _checkTypeAlgorithm.GetMatchedValueFromCondition(value);
        }
    }
}
