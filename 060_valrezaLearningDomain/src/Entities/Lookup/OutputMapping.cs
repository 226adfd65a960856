using System;

namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// Output of a lookup rule: the value written into a field when the rule matches.
    /// </summary>
    [Serializable]
    public class OutputMapping : EntityBase, ICloneable
    {
        public virtual int? FieldId { get; set; }

        public virtual string OutputValue { get; set; }

        public virtual bool IsActive { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Removes the characters that the stored rule can't hold (XML 1.0) from the output value.
        /// </summary>
        public virtual void FixWrongChars()
        {
            OutputValue = valreza.AF.Common.Tools.XmlValidCharHelper.RemoveInvalidXmlChars(OutputValue);
        }

        /// <summary>
        /// Equal in content, whatever the ids.
        /// </summary>
        public virtual bool ContentEqual(OutputMapping other)
        {
            return CompareTo(other, false);
        }

        public virtual bool CompareTo(OutputMapping other, bool withId = true)
        {
            if (other == null) return false;
            if (withId && Id != other.Id) return false;
            return FieldId == other.FieldId && OutputValue == other.OutputValue && IsActive == other.IsActive;
        }
    }
}
