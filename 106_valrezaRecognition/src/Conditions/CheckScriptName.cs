using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;
using System.IO;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Check the name of a script file
    /// </summary>
    [Serializable]
    public class CheckScriptName : ConditionBase
    {
        private string scriptName;

        /// <summary>
        /// Script name to compare against the current script name
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The script name to check", 0)]
        public string ScriptName
        {
            get
            {
                return scriptName;
            }
            set
            {
                scriptName = value;
            }
        }

        public override string ToString()
        {
            return "Check script name";
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // Without a parent script processor the condition is false.
            var parent = FindParentScriptProcessor();
            if (parent != null)
            {
                // Only the file name part of the script path is compared, exactly and
                // case-sensitively; "C:\x\a.xml" matches "a.xml".
                if (System.IO.Path.GetFileName(parent.Scriptfile) == scriptName)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }
    }
}
