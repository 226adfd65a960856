/*
 * Enumerates the three kinds of OCR normalization table.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    public enum OcrNormalizationTable
    {
        General,
        Composite,
        Attached
    }
}
