/*
 * Pairs one decimal amount with its OCR items; OcrItems starts as an empty list, and its setter
 * replaces that list outright.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7;

[Serializable]
public class AmountAndOcrItemsCombination
{
    public decimal Amount { get; set; }
    private List<OcrItem> _ocrItems = new List<OcrItem>();

    public List<OcrItem> OcrItems
    {
        get => _ocrItems;
        set => _ocrItems = value;
    }
}
