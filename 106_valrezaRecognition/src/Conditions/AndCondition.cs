/*
 * Evaluates a list of child conditions in order and passes only if none of them fails, stopping at
 * the first failure. Each child is handed this condition through PreSetRecognitionObjects before
 * its check and PostSetRecognitionObjects after it.
 */
using valreza.AF.Common.Attributes;
using System;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Returns true if all conditions are true
    /// </summary>
    [Serializable]
    public class AndCondition : ConditionBase
    {
        private object[] conditions;

        public override string ToString()
        {
            return "And Condition";
        }

        /// <summary>
        /// The conditions
        /// </summary>
        [SerializeToScript]
        public object[] Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // A null list counts as met, and so does an empty one, since the loop then never runs
            // and the method falls through to true.
            if (conditions != null)
            {
                bool erg = true;
                foreach (var item in conditions)
                {
                    (item as ICondition).PreSetRecognitionObjects(this);
                    erg = (item as ICondition).CheckCondition();
                    (item as ICondition).PostSetRecognitionObjects(this);

                    // Children after the first failing one are neither checked nor given the
                    // Pre/Post calls.
                    if (!erg)
                    {
                        return erg;
                    }
                }
            }
            return true;
        }

    }
}
