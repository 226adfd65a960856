/*
 * Holds the fixed internal names of recognised field types as string constants and hands out the
 * full list of them through a lazily filled cache. GetAllInternalNames asks the base-class
 * overload for the names of this type once, keeps them in a static list and returns that same list
 * on later calls.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    using System;
    using System.Collections.Generic;

    public class InternalNameFieldtypeMapper : InternalNameBase
    {
        public const string Custom = "Custom";
        public const string Undefined = "Undefined";
        public const string Percent = "Percent";
        /// <summary>
        /// Marked obsolete with a warning only, so existing uses still compile; its message points
        /// to the Text constant instead.
        /// </summary>
        [Obsolete("Aktuell nicht unterstützt -> Text verwenden!")]
        public const string CurrencyUnit = "CurrencyUnit";
        [Obsolete("use Currency")]
        public const string Amount = "Amount";        
        public const string Currency = "Currency";
        public const string Number = "Number";
        public const string Length = "Length";
        public const string Date = "Date";
        public const string Time = "Time";
        public const string LicensePlateNo = "LicensePlateNumber";
        public const string VIN = "VIN";
        public const string Description = "Description";
        public const string Text = "Text";
        public const string Sentence = "Sentence";
        public const string Company = "Company";
        public const string Salutation = "Salutation";
        public const string Firstname = "Firstname";
        public const string Surname = "Surname";
        public const string Street = "Street";
        public const string ZipCode = "ZipCode";
        public const string City = "City";
        public const string Country = "Country";
        public const string VatId = "VatId";
        public const string TaxNo = "TaxNo";
        public const string IBAN = "IBAN";
        public const string BankAccount = "BankAccount";
        public const string BankCode = "BankCode";
        public const string Title = "Title";
        public const string Department = "Department";
        public const string UndefinedContent = "UndefinedContent";


        /// <summary>
        /// The true flag makes any use of this constant a compile error, not a warning; its value
        /// also differs from its name.
        /// </summary>
        [Obsolete("Use Description", true)]
        public const string Beschriftung = "Beschriftung_undefined";

        public static string ArticleNo = "ArticleNo";
        public static string InvoiceNo = "InvoiceNo";
        public static string OrderNo = "OrderNo";
        

        // Zur Performancesteigerung
        static readonly List<string> _allInternalNames = new List<string>();

        // NutzungsKlassen auslesen
        public static List<string> GetAllInternalNames ()
        {
            // An empty list is the only sign that the cache is not filled yet, so if the base
            // lookup returns no names, every call repeats it.
            if (_allInternalNames.Count == 0)
            {
                // Falls noch nicht befüllt
                var allInternalsOfType = GetAllInternalNames(typeof(InternalNameFieldtypeMapper));
                _allInternalNames.AddRange(allInternalsOfType);
            }

            // Callers get the cached instance itself, so adding to or removing from the returned
            // list changes what every later caller sees.
            return _allInternalNames;
        }
    }
}
