/*
 * Holds one page's doctype-analysis results as a serializable record of flags, strings and an
 * amount that other code sets and reads. All members are plain get/set storage except
 * EndOfInvoiceNumber, which is derived on each read from InvoiceNumber.
 */
using System;
using valreza.AF.Common.Extensions;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    /// <summary>
    /// The attribute lets formatters that require it serialize instances, including the private
    /// backing fields below.
    /// </summary>
    [Serializable]
    public class DoctypeAnalyzingContainer
    {
        public int Page { get; set; }
        public int PageFromImage { get; set; }
        public int PageToFromImage { get; set; }
        public bool IsPossibleExpertise { get; set; }
        public bool IsPossibleKostenvoranschlag { get; set; }
        public bool IsPossibleRentalCar { get; set; }
        public string DoctypeFromPage { get; set; }
        public bool IsInvoiceType { get; set; }
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Computed, not stored. Example: if RemoveSpecialChars(true) turns InvoiceNumber into
        /// "RE12345", the result is "45".
        /// </summary>
        public string EndOfInvoiceNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(InvoiceNumber))
                {
                    var str = InvoiceNumber.RemoveSpecialChars(true);
                    // A cleaned string shorter than two characters falls through to the empty
                    // result instead of returning one character.
                    if (str.Length >= 2) 
                        return str.Substring(str.Length - 2);
                }

                return string.Empty;
            }
        }
        public bool IsPossibleDuplicate { get; set; }
        public string HardCodedDoctype { get; set; }
        public bool IsFromLawyer { get; set; }
        public bool HasInvoiceLineItems { get; set; }
        public bool HasLowWordCount { get; set; }
        public bool HasLowFieldCount { get; set; }
        public string FoundDoctype { get; set; }

        /// <summary>
        /// These explicit backing fields behave like auto-properties and do no validation.
        /// </summary>
        private string _doctypeFromClassification;
        public string DoctypeFromClassification
        {
            get => _doctypeFromClassification;
            set => _doctypeFromClassification = value;
        }

        private decimal _grossAmount;
        public decimal GrossAmount
        {
            get => _grossAmount;
            set => _grossAmount = value;
        }

        private bool _isPossibleGaInvoice;
        public bool IsPossibleGaInvoice
        {
            get => _isPossibleGaInvoice;
            set => _isPossibleGaInvoice = value;
        }
    }
}
