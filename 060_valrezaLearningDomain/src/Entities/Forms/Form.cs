using System;
using valreza.CaptureThis.Common.Forms;

namespace valreza.Learning.Domain.Entities.Forms
{
    /// <summary>
    /// A form with its data; its templates refer to it by FormId.
    /// </summary>
    [Serializable]
    public class Form : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual FormData Data { get; set; }

        /// <summary>A copy with its own data, to edit without touching this form.</summary>
        public virtual Form Clone()
        {
            Form clone = (Form)MemberwiseClone();
            clone.Data = (FormData)Data?.Clone();
            return clone;
        }

        /// <summary>True when name and data agree.</summary>
        public virtual bool CompareTo(Form other)
        {
            if (other == null) return false;
            if (Name != other.Name) return false;
            if (Data == null || other.Data == null) return Data == other.Data;
            return Data.CompareTo(other.Data);
        }
    }
}
