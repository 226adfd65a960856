using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    /// <summary>
    /// One invoice found by the <see cref="InvoiceClassifier"/>: the pages it groups and the analyzing containers of
    /// those pages. Stored as a list under the result set variable "ClassifiedInvoices".
    /// </summary>
    [Serializable]
    public class Invoice
    {
        public List<int> Pages { get; set; } = new List<int>();
        public List<DoctypeAnalyzingContainer> InvoiceAnalyzingContainers { get; set; } = new List<DoctypeAnalyzingContainer>();
        public string Type { get; set; }
        public bool IsComplete { get; set; }
        public Invoice Original { get; set; }
        public Invoice Duplicate { get; set; }
        public bool ColumnSumCorrect { get; set; }
        public int RowCount { get; set; }

        /// <summary>The printed page numbers of the pages already grouped.</summary>
        public List<int> UsedPages => InvoiceAnalyzingContainers.Select(c => c.PageFromImage).ToList();

        /// <summary>The first invoice number found on the pages.</summary>
        public string InvoiceNumber => InvoiceAnalyzingContainers.Select(c => c.InvoiceNumber).FirstOrDefault(c => string.IsNullOrEmpty(c) == false);

        /// <summary>The first positive gross amount found on the pages, else 0.</summary>
        public decimal GrossAmount => InvoiceAnalyzingContainers.Select(c => c.GrossAmount).FirstOrDefault(c => c > 0);

        public bool PossibleDuplicate => InvoiceAnalyzingContainers.Any(c => c.IsPossibleDuplicate);

        /// <summary>The document type that the script's "DocType" field gives (INVOICE, CALCULATION, ORDER).</summary>
        public string DoctypeFromScript => InvoiceAnalyzingContainers.Select(c => c.DoctypeFromPage).FirstOrDefault(c => string.IsNullOrEmpty(c) == false);

        /// <summary>True when a page of the invoice is classified as an Audatex document.</summary>
        public bool HasAudatexInvoice => InvoiceAnalyzingContainers.Any(c => c.DoctypeFromClassification != null && c.DoctypeFromClassification.ToLower().Contains("audatex"));
    }
}
