/*
 * Removes candidate supplier entries whose OCR items contain a value taken from the database. Both
 * sides are normalized the same way and lowercased before comparison. RemoveByValue walks the
 * dictionary and uses ContainsValueFromClient as the test for each entry.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.SupplierFinder
{
    public static class RemoveByClientValueHelper
    {
        public static void RemoveByValue(Dictionary<string, List<OcrItem>> suppliersByDocumentValue, string valueFromDatabase)
        {
            if (string.IsNullOrWhiteSpace(valueFromDatabase))
                return;
            var normalizedValueFromDatabase = valueFromDatabase.RemoveSpecialCharsAndWhitespaces().ToLower();
            // Without this check an empty normalized value would be contained in every string, and
            // every entry would be removed.
            if (string.IsNullOrWhiteSpace(normalizedValueFromDatabase))
                return;

            // Iterates over a copied list, so removing keys from the dictionary does not break the
            // loop.
            foreach (var supplierByValue in suppliersByDocumentValue.ToList())
            {
                if (ContainsValueFromClient(supplierByValue, normalizedValueFromDatabase))
                {
                    suppliersByDocumentValue.Remove(supplierByValue.Key);
                }
            }
        }

        public static bool ContainsValueFromClient(KeyValuePair<string, List<OcrItem>> supplierByValue, string normalizedAddressValueFromMasterdata)
        {
            var containsValueFromClient = supplierByValue.Value.Any(x =>
            {
                // Prefers the modified OCR text and falls back to the raw text when it is blank.
                var valueFromDocument = x.ModifiedText;
                if (string.IsNullOrWhiteSpace(valueFromDocument))
                    valueFromDocument = x.Text;
                var normalizedValueFromDocument = valueFromDocument.RemoveSpecialCharsAndWhitespaces().Replace(" ", "").ToLower();
                // This is a substring test, so a document value only has to include the database
                // value somewhere.
                return normalizedValueFromDocument.Contains(normalizedAddressValueFromMasterdata);
            });
            return containsValueFromClient;
        }
    }
}
