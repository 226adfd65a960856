using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// OCR items proposed as the sender of a document.
    /// </summary>
    [Serializable]
    public class SenderFreeformProposal : EntityBase
    {
        public virtual string ArchiveId { get; set; }
        public virtual List<OcrItem> OcrItems { get; set; } = new List<OcrItem>();
    }
}
