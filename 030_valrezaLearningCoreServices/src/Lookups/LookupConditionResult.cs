/*
 * Pairs a rule condition with the lookup rule it belongs to, so that a condition check can report
 * which condition of which rule produced a match; both references are fixed at construction.
 */
namespace valreza.Learning.Core.Services.Lookups
{
    using valreza.Learning.Domain.Entities.Lookup;

    using System;

    public class LookupConditionResult
    {
        private readonly RuleCondition _ruleCondition;
        private readonly LookupRule _lookupRule;
        /// <summary>
        /// Leaves both references null.
        /// </summary>
        public LookupConditionResult()
        {
        }

        /// <summary>
        /// Both arguments are required; a null argument throws ArgumentNullException naming it.
        /// </summary>
        public LookupConditionResult(RuleCondition ruleCondition, LookupRule lookupRule)
        {
            if (ruleCondition == null)
                throw new ArgumentNullException("ruleCondition");
            if (lookupRule == null)
                throw new ArgumentNullException("lookupRule");


            this._ruleCondition = ruleCondition;
            this._lookupRule = lookupRule;
        }

        public RuleCondition RuleCondition
        {
            get { return this._ruleCondition; }
        }

        public LookupRule LookupRule
        {
            get { return this._lookupRule; }
        }

        public override string ToString()
        {
            return string.Format("Condition: '{0}', Rule: '{1}'", this._ruleCondition, this._lookupRule);
        }
    }
}
