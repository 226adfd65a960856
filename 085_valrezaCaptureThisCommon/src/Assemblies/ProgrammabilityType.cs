using System;

namespace valreza.CaptureThis.Common.Assemblies
{
    /// <summary>
    /// A programmability class offered for selection; description and sort index come from its
    /// ProgrammabilityAttribute.
    /// </summary>
    public class ProgrammabilityType
    {
        private Type _type;

        public Type Type
        {
            get { return _type; }
            set
            {
                _type = value;
                ProgrammabilityAttribute attribute = value == null ? null : (ProgrammabilityAttribute)Attribute.GetCustomAttribute(value, typeof(ProgrammabilityAttribute));
                Description = attribute?.Description ?? value?.Name;
                SortIndex = attribute?.SortIndex ?? 999999;
            }
        }

        public string Description { get; set; }
        public int SortIndex { get; set; }
    }
}
