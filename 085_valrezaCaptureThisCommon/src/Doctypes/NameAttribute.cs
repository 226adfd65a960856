using System;

namespace valreza.CaptureThis.Common.Doctypes
{
    /// <summary>
    /// Anzeigename eines Enum-Werts (z.B. <see cref="StandardDoctype"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NameAttribute : Attribute
    {
        public string Name { get; }

        public NameAttribute(string name)
        {
            Name = name;
        }
    }
}
