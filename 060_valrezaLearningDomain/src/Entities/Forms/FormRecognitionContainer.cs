using System;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;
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

        /// <summary>
        /// The OCR item of the page in a template region (twips): the item with exactly that region,
        /// else the first line group that lies inside it; null when there is none.
        /// </summary>
        public virtual OcrItem FinItem(Rectangle region, SinglePageResultReader page)
        {
            var item = page.GetItemAtRectangle(region);
            if (item != null)
            {
                return item;
            }
            var itemsInRegion = page.GetItemsAtRectangleEqualAllowed(region, WordType.LongGroup);
            return itemsInRegion == null ? null : itemsInRegion.FirstOrDefault();
        }
    }
}
