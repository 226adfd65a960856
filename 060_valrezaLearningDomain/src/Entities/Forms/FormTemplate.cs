using System;
using valreza.CaptureThis.Common.Forms;

namespace valreza.Learning.Domain.Entities.Forms
{
    /// <summary>
    /// A template of a form with its template data.
    /// </summary>
    [Serializable]
    public class FormTemplate : EntityBase, ICloneable, IComparable
    {
        public virtual int FormId { get; set; }
        public virtual string Name { get; set; }
        public virtual TemplateData TemplateData { get; set; }

        public virtual object Clone()
        {
            FormTemplate clone = (FormTemplate)MemberwiseClone();
            clone.TemplateData = (TemplateData)TemplateData?.Clone();
            return clone;
        }

        /// <summary>
        /// A new, active recognition container of this template with a copy of its recognition
        /// content, for a supplier that has none learned yet (recognition engine, 106).
        /// </summary>
        public virtual FormRecognitionContainer ToRecognitionContainer()
        {
            return new FormRecognitionContainer
            {
                TemplateId = Id,
                Data = (RecognitionFormContent)TemplateData?.RecognitionContent?.Clone(),
                Active = true
            };
        }

        /// <summary>True when form, name and template data agree (the int overload orders by name).</summary>
        public virtual bool CompareTo(FormTemplate other)
        {
            if (other == null) return false;
            if (FormId != other.FormId || Name != other.Name) return false;
            if (TemplateData == null || other.TemplateData == null) return TemplateData == other.TemplateData;
            return TemplateData.CompareTo(other.TemplateData);
        }

        public virtual int CompareTo(object obj)
        {
            return string.Compare(Name, (obj as FormTemplate)?.Name, StringComparison.CurrentCulture);
        }
    }
}
