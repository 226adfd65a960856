/*
 * Holds a mutable list of ConditionResult entries.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{   
    /// <summary>
    /// Steuerungselement des ExtendedCIMethods.
    /// </summary>
    public class InternalCustomSettingsResult
    {
        /// <summary>
        /// Starts as an empty list, so callers can add entries without a null check; the setter may
        /// replace it with another list or with null.
        /// </summary>
        private List<ConditionResult> _conditionResults = new List<ConditionResult>();

        public List<ConditionResult> ConditionResults
        {
            get
            {
                return _conditionResults;
            }
            set
            {
                _conditionResults = value;
            }
        }
    }
}
