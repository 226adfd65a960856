using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// Fingerprint of a trained document page: the OCR items it was made from.
    /// </summary>
    [Serializable]
    public class Fingerprint : EntityBase, IFingerprint
    {
        public int ReleaseId { get; set; }

        public string Name { get; set; }

        public int FileId { get; set; }

        public int ProfileId { get; set; }

        public bool Active { get; set; }

        public bool IsDummy { get; set; }

        public bool Deleted { get; set; }

        public OcrItem[] OcrItems { get; set; } = new OcrItem[0];

        public void Initialize()
        {
        }

        public bool ContentsEqual(IFingerprint other)
        {
            return other is Fingerprint fingerprint && Name == fingerprint.Name && OcrItems.SequenceEqual(fingerprint.OcrItems);
        }

        public IEnumerable<OcrItem> GetOcrItems()
        {
            return IsDummy ? Enumerable.Empty<OcrItem>() : OcrItems;
        }

        public object Clone()
        {
            var clone = (Fingerprint)MemberwiseClone();
            clone.OcrItems = (OcrItem[])OcrItems.Clone();
            return clone;
        }
    }
}
