/*
 * Defines an attribute that attaches one description string to a class; the constructor stores it
 * and the property reads or replaces it.
 */
using System;

namespace valreza.VersionUpdater.Attributes
{
    /// <summary>
    /// Applying it twice to one class is a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple =false)]
    public class VersionDescriptionAttribute: Attribute
    {
        private string description;
        public string Description { get => description; set => description = value; }

        public VersionDescriptionAttribute(string description)
        {
            this.description = description;
        }
    }
}
