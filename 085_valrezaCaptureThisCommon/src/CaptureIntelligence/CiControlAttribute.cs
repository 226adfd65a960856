/*
 * Holds the assembly-qualified name of a control type as a plain string. With no AttributeUsage
 * given, it may go on any target, at most once per target, and is inherited.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    public class CiControlAttribute : Attribute
    {
        private string controlAssemblieQualifiedName;
        public string ControlAssemblieQualifiedName
        {
            get { return controlAssemblieQualifiedName; }
            set { controlAssemblieQualifiedName = value; }
        }

        public CiControlAttribute(string controlAssemblieQualifiedName)
        {
            this.controlAssemblieQualifiedName = controlAssemblieQualifiedName;
        }
    }
}
