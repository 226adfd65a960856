using System;
using System.Collections.Generic;
using valreza.CaptureThis.FormatProvider;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// A format turns recognised text into its internal value and back through its format provider.
    /// </summary>
    [Serializable]
    public class Format : EntityBase
    {
        public virtual IFormatProviderBase FormatProvider { get; set; }

        public virtual List<OcrNormalization> AttachedOcrNormalizations { get; set; } = new List<OcrNormalization>();
    }
}
