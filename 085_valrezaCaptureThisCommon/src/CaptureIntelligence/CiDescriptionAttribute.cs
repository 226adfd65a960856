/*
 * Holds a single description text for a method; AllowMultiple is false, so each method has at most
 * one.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    [AttributeUsage(AttributeTargets.Method,AllowMultiple = false)]
    public class CiDescriptionAttribute : Attribute
    {
        private string description;
        public string Description 
        { 
            get{return description;}
            set{description = value;}
        }

        public CiDescriptionAttribute(string description)
        {
            this.description = description;
        }
    }
}
