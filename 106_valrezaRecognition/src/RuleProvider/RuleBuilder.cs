using System;
using valreza.AF.Common.PageOcr;  //In diesem Namespace befindet sich die Klasse OcrItem!
using valreza.CaptureThis.Common.Recognition; //In diesem Namespace befindet sich die Klasse RecognitionResult!
using valreza.AF.Common.Attributes;

using valreza.Recognition.Attributes;

namespace valreza.Recognition.RuleProvider
{
    /// <summary>
    /// Build combination of several rules
    /// </summary>
    [Serializable]
    public class RuleBuilder : RuleBase
    {
        /// <summary>
        /// Return a string that represents the name of this rule. Should be a replacement for the class name
        /// </summary>
        /// <returns>Display name of the rule</returns>
        public override string ToString()
        {
            return "Connect several rule (with OR)";
        }
        
        /// <summary>
        /// The rules to evaluate
        /// </summary>
        [Configurable(ConfigurationType.ConfigurationObject)]
        [SerializeToScript()]
        public object[] Rules
        {
            get { return rules; }
            set { rules = value; }
        }
        private object[] rules;

        #region RuleBase Members

        /// <summary>
        /// Execute the rules.
        /// </summary>
        /// <param name="results">Recognition results passed to the rules</param>
        /// <returns>Succeeds as soon as one rule decides the combination</returns>
        public override bool Validate(RecognitionResult[] results)
        {
            // An empty or missing rule list counts as a failure of this rule.
            if (rules == null || rules.Length == 0) return ReturnFailed();

            // Every entry must implement IRuleProvider, otherwise the cast in the loop throws.
            foreach (IRuleProvider r in rules)
            {
                // Each child gets this rule's recognition objects before validation and is handed
                // back through PostSetRecognitionObjects on every exit path.
                r.PreSetRecognitionObjects(this);

                // For DirectHit the first child returning true decides; for Exclusion the first
                // child returning false decides.
                if (r.Validate(results))
                {
                    //Regel war true
                    if (this.RuleType == ValbeNor.Recognition.RuleProvider.RuleTypes.DirectHit)
                    {
                        r.PostSetRecognitionObjects(this);
                        return ReturnSucceed();
                    }
                }
                else
                {
                    //Regel war false
                    if (RuleType == ValbeNor.Recognition.RuleProvider.RuleTypes.Exclusion)
                    {
                        r.PostSetRecognitionObjects(this);
                        return ReturnSucceed();
                    }
                }

                r.PostSetRecognitionObjects(this);
            }

            // Reached when no child decided, so the combination fails.
            return ReturnFailed();
        }
        #endregion
    }
}
