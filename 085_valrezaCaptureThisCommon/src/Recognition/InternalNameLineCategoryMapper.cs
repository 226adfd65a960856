/*
 * Defines the internal names of line categories and translates the internal name of a summary
 * field into the category it belongs to. The name list is cached on the first request, as in the
 * other mappers, while GetByInternalNameOfField is a standalone lookup with no shared state.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interner Name von Positionskategorien (cpt_line_category.internal_name_lng.internal_name).
    /// </summary>
    public class InternalNameLineCategoryMapper : InternalNameBase
    {
        public const string AmountOfGoods = "AmountOfGoods";
        public const string PackagingAndShipping = "PackagingAndShipping";
        public const string Shipping = "Shipping";
        public const string Packaging = "Packaging";
        public const string Discount = "Discount";
        public const string DifferenceRow = "DifferenceRow";
        public const string AdditionalCharge = "AdditionalCharge";
        [Obsolete("Veraltet nicht getestet")]
        public const string Altteil = "Altteil";

        // Zur Performancesteigerung
        static readonly List<string> _allInternalNames = new List<string>();

        // NutzungsKlassen auslesen
        public static List<string> GetAllInternalNames ()
        {
            if (_allInternalNames.Count == 0)
            {
                // Falls noch nicht befüllt
                var allInternalsOfType = GetAllInternalNames(typeof (InternalNameLineCategoryMapper));
                _allInternalNames.AddRange(allInternalsOfType);
            }

            return _allInternalNames;
        }

        /// <summary>
        /// Compares with case-sensitive string equality. For example, "DiscountTotal" gives
        /// "Discount", while any unmatched value, null included, falls through to string.Empty, so
        /// callers must treat an empty result as no category.
        /// </summary>
        public static string GetByInternalNameOfField(string internalNameOfField)
        {
            if (internalNameOfField == "InvoiceValueOfGoods")
                return AmountOfGoods;
            // For these three categories the field name and the category name are the same, so the
            // input is passed back unchanged.
            if (internalNameOfField == PackagingAndShipping)
                return PackagingAndShipping;
            if (internalNameOfField == Packaging)
                return Packaging;
            if (internalNameOfField == Shipping)
                return Shipping;
            if (internalNameOfField == "AdditionalChargeTotal")
                return AdditionalCharge;
            if (internalNameOfField == "DiscountTotal")
                return Discount;

            return string.Empty;                      
        }

    }


}
