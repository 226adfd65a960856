/*
 * Passes when a named node in the script configuration holds a given value, compared without
 * regard to case. An empty variable name disables the check and passes. A missing configuration, a
 * missing node or a null expected value fails it.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Linq;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Check whether the specific Scripconfig node exists and has an specified value
    /// </summary>
    [Serializable]
    public class CheckScriptConfigNode : ConditionBase
    {
        private string variableName;
        private string variableValue;

        public override string ToString()
        {
            return "Check whether a config variable exist and matches a value";
        }

        /// <summary>
        /// The variables name
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Select the variable name:", 0)]
        public string VariableName
        {
            get
            {
                return variableName;
            }
            set
            {
                variableName = value;
            }

        }

        /// <summary>
        /// The preset variablevalue to check against
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Select the value to match:", 0)]
        public string VariableValue
        {

            get
            {
                return variableValue;
            }
            set
            {
                variableValue = value;
            }
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            if (String.IsNullOrEmpty(variableName))
                return true;

            if (Configuration != null && Configuration.ConfigurationNodes != null)
            {
                // The name lookup is an exact, case-sensitive match and takes the first node with
                // that name.
                var scriptconfigurationNode = this.Configuration.ConfigurationNodes.FirstOrDefault(c => c.Name == variableName);
                if (scriptconfigurationNode != null)
                {
                    if (variableValue == null)
                    {
                        return false;
                    }
                    else
                    {
                        // Both sides are upper-cased before comparing, so a node value of "yes"
                        // matches an expected "YES". The node's Value must not be null, since
                        // ToUpper is called on it directly.
                        if (scriptconfigurationNode.Value.ToUpper() == variableValue.ToUpper())
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
