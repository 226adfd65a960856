/*
 * Obsolete learning field kinds with implicit values from Custom = 0 to VAT2 = 15, so reordering
 * members renumbers them.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition
{
    [Obsolete("Use LearningFieldType2")]
    public enum LearningFieldType
    {
        Custom,
        Date,
        Number,
        Amount,
        LicensePlateNo,
        DocumentNumber,
        Sentence,
        Gross,
        Net,
        VAT,
        ServiceDate,
        InvoiceDate,
        InvoiceNumber,
        Discount,
        Net2,
        VAT2
        
    }
}
