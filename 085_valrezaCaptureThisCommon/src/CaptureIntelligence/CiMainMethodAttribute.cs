/*
 * Marks a method, at most once per method, with a CiType given in the constructor and changeable
 * later.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class CiMainMethodAttribute : Attribute
    {
        private CiType ciType;
        public CiType CiType 
        { 
            get { return ciType; }
            set { ciType = value; }
        }

        public CiMainMethodAttribute(CiType type)
        {
            ciType = type;
        }
    }

}
