/*
 * Holds a configurable LCID and reports the condition as met only when the inherited LCID equals
 * it. The value is serialized to the script and chosen in an LCID configuration form. Nothing else
 * in the class reads or changes it.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Conditions;
using valreza.Recognition.ConfigurationForms;
using valreza.CaptureThis.Common.Extensions;
using System.ComponentModel;

namespace valreza.Recognition.Recognition.Conditions
{
    [Serializable]
    public class CheckCountryCode : ConditionBase
    {
        private int lcidToCheck;

        public override string ToString()
        {
            return "Check whether a country code is recognized";
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(LcidConfiguration), "", "", "Choose the Country to check")]
        public int LcidToCheck { get => lcidToCheck; set => lcidToCheck = value; }

        public override bool CheckCondition()
        {
            // Exact integer match, with no range or validity check on either value.
            if (LCID == lcidToCheck)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

   }
}
