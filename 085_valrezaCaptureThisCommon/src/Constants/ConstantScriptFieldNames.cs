/*
 * Collects fixed field names as string constants, so code can refer to script fields by a
 * compile-time name instead of repeating literals; each value equals its constant's name except
 * the two line-item table names.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.Constants
{
    public class ConstantScriptFieldNames
    {
        public const string PONumber = "PONumber";
        public const string Discount = "Discount";
        public const string TotalPrice = "TotalPrice";
        public const string UnitPrice = "UnitPrice";
        public const string Quantity = "Quantity";
        public const string Description = "Description";
        public const string ArticleNumber = "ArticleNumber";
        public const string ArticleNo = "ArticleNo";
        public const string InvoiceDate = "InvoiceDate";
        public const string Gross = "Gross";
        public const string NetCash = "NetCash";
        public const string NetCash2 = "NetCash2";
        public const string VAT = "VAT";
        public const string VAT2 = "VAT2";
        public const string Hersteller = "Hersteller";
        public const string Typ = "Typ";
        public const string InvoiceNo = "InvoiceNo";
        /// <summary>
        /// These two values contain spaces, and the second adds a suffix, so they cannot be derived
        /// from the constant's name and must be matched exactly as written.
        /// </summary>
        public const string INVOICE_LINE_ITEMS = "Invoice Line Items";
        public const string INVOICE_LINE_ITEMS_GA = "Invoice Line Items_Gutachter";
    }
}
