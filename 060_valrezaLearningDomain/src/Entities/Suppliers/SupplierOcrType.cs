/*
 * Associates an OCR type with a supplier id as a serializable entity.
 */
using System;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Domain.Entities.Suppliers
{
    [Serializable]
    public class SupplierOcrType : EntityBase
    {
        public virtual int SupplierId { get; set; }
        public virtual OcrType OcrType { get; set; }
    }
}
