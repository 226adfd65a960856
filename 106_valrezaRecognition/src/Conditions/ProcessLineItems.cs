using valreza.Recognition;
using valreza.Recognition.Conditions;
using System;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Condition to check whether invoice line items should be processed.
    /// </summary>
    [Serializable]
    public class ProcessLineItems : ConditionBase
    {
        public override string ToString()
        {
            return "Start invoice line item recognition";
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // With a configuration present its InvoiceLineItems flag alone decides; only without
            // one does the base class decide.
            if (Configuration != null)
            {
                if (Configuration.InvoiceLineItems)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return base.CheckCondition();
        }
    }
}
