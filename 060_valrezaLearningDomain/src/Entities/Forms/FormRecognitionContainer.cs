using System;
using valreza.CaptureThis.Common.Forms;

namespace valreza.Learning.Domain.Entities.Forms
{
    /// <summary>
    /// The recognition content learned for a form template and supplier fingerprint.
    /// </summary>
    [Serializable]
    public class FormRecognitionContainer : EntityBase
    {
        public virtual int? FingerprintId { get; set; }
        public virtual int TemplateId { get; set; }
        public virtual int? SupplierId { get; set; }
        public virtual RecognitionFormContent Data { get; set; }
        public virtual bool Active { get; set; }
    }
}
