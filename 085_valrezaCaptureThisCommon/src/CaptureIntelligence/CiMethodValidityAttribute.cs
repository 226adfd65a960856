/*
 * Lists the CiMethodValidity values that apply to a method, at most one attribute per method.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class CiMethodValidityAttribute:Attribute
    {
        private CiMethodValidity [] validity;
        public CiMethodValidity [] Validity 
        { 
            get{return validity;}
            set{validity = value;}
        }

        /// <summary>
        /// The params array lets a usage list any number of values; with none, Validity is an empty
        /// array, not null.
        /// </summary>
        public CiMethodValidityAttribute(params CiMethodValidity[] validity)
        {
            this.validity = validity;
        }
    }
}
