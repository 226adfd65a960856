/*
 * Serializable set of OCR items per document value kind (companies, streets, zip codes, IBANs, VAT
 * ids, tax numbers), each list starting empty so callers can add without null checks.
 */
using valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    [Serializable]
    public class DocumentValues
    {
        public List<OcrItem> Companies { get; set; } = new List<OcrItem>();
        public List<OcrItem> Streets { get; set; } = new List<OcrItem>();
        public List<OcrItem> ZipCodes { get; set; } = new List<OcrItem>();
        public List<OcrItem> Ibans { get; set; } = new List<OcrItem>();
        public List<OcrItem> VatIds { get; set; } = new List<OcrItem>();
        public List<OcrItem> TaxNumbers { get; set; } = new List<OcrItem>();
    }
}
