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

        public virtual int CompareTo(object obj)
        {
            return string.Compare(Name, (obj as FormTemplate)?.Name, StringComparison.CurrentCulture);
        }
    }
}
