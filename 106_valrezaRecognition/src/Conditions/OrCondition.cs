/*
 * Evaluates child conditions in order and passes as soon as one of them passes. Each check is
 * wrapped in PreSetRecognitionObjects and PostSetRecognitionObjects, with this condition as the
 * argument.
 */
using valreza.AF.Common.Attributes;
using System;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Returns true if any condition is true
    /// </summary>
    [Serializable]
    public class OrCondition : ConditionBase
    {
        private object[] conditions;

        public override string ToString()
        {
            return "Or Condition";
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
            // A null or empty list fails, since the method then falls through to false.
            if (conditions != null)
            {
                bool erg = true;
                foreach (var item in conditions)
                {
                    (item as ICondition).PreSetRecognitionObjects(this);
                    erg = (item as ICondition).CheckCondition();
                    (item as ICondition).PostSetRecognitionObjects(this);
                    // Children after the first passing one are not checked and get no Pre/Post
                    // calls.
                    if (erg)
                    {
                        return erg;
                    }
                }
            }
            return false;
        }
    }
}
