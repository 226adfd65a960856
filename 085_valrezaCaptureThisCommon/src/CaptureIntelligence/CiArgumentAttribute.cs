/*
 * Describes one argument of a method; because AllowMultiple is true, a method carries one instance
 * per argument. It stores descriptive texts, a property name, a validity, a mandatory flag and an
 * optional default value, all set in the constructor and changeable later through the properties.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Parameters required by a method. e.g. work of the recognition
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple=true)]
    public class CiArgumentAttribute : Attribute
    {
        private CiFormulaValidity validity;
        private Object defaultValue;
        private string description;
        private string propertyShortDescription;
        /// <summary>
        /// Stored as given; nothing here checks it against a real property.
        /// </summary>
        private string propertyName;
        private Boolean mandatory;

        public CiFormulaValidity Validity 
        { 
            get{return validity;}
            set{validity = value;}
        }

        public Object DefaultValue
        {
            get{return defaultValue;}
            set{defaultValue = value;}
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string PropertyShortDescription
        {
            get { return propertyShortDescription; }
            set { propertyShortDescription = value; }
        }

        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        public Boolean Mandatory
        {
            get { return mandatory; }
            set { mandatory = value; }
        }


        /// <summary>
        /// defaultValue is null when omitted; as for any attribute argument, a value given where
        /// the attribute is used must be a constant, a typeof expression or a one-dimensional array
        /// of these.
        /// </summary>
        public CiArgumentAttribute(string description, string propertyShortDescription, string propertyName, CiFormulaValidity validity, Boolean mandatory, Object defaultValue = null)
        {
            this.propertyShortDescription = propertyShortDescription;
            this.propertyName = propertyName;
            this.description = description;
            this.validity = validity;
            this.mandatory = mandatory;
            this.defaultValue = defaultValue;
        }
    }
}
