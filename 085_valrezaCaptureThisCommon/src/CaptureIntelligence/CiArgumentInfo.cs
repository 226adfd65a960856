/*
 * Serializable description of one method argument, holding the same kinds of values as
 * CiArgumentAttribute (name, short and long description, mandatory flag, default value, validity)
 * plus the argument's Type. All members are plain get/set properties without checks.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Binary serialization writes every field, including the Validity backing field, so a
    /// DefaultValue whose runtime type is not serializable makes serialization fail.
    /// </summary>
    [Serializable()]
    public class CiArgumentInfo
    {
        private string argumentName;
        private string shortDescription;
        private string description;
        private Type argumentType;
        private Boolean mandatory;
        private Object defaultValue;


        public string ArgumentName
        {
            get { return argumentName; }
            set { argumentName = value; }
        }

        public string ShortDescription
        {
            get { return shortDescription; }
            set { shortDescription = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public Type ArgumentType
        {
            get { return argumentType; }
            set { argumentType = value; }
        }

        public Boolean Mandatory
        {
            get { return mandatory; }
            set { mandatory = value; }
        }

        public Object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }
        /// <summary>
        /// Gibt an, ob es sich um ein Eingabe- oder Ausgabeparameter handelt.
        /// </summary>
        public CiFormulaValidity Validity { get; set; }
    }
}
