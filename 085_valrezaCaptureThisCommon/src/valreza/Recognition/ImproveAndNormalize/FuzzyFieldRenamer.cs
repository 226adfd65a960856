/*
 * Points fuzzy-improvement fields at digit-suffixed result fields for one pass, then sets them
 * back. RenameFields1 picks the first configured field of each type and keeps a reference to it in
 * instance state. It also saves that field's name, or ExtractFromField for the house number. It
 * then sets LoadValueFrom to the saved value plus the last digit of the reference field.
 * RenameFields2 writes the saved values back into LoadValueFrom through the same references, so it
 * must follow RenameFields1 on the same instance.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Linq;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Klasse zum Umbenennen von Feldnamen, falls LoadValueFrom gesetzt ist auf die PageConfig
    /// </summary>
    public class FuzzyFieldRenamer
    {
        /// <summary>
        /// References to the configuration entries chosen by RenameFields1, kept so RenameFields2
        /// changes the same objects.
        /// </summary>
        FuzzyImprovementField streetField = null;
        FuzzyImprovementField companyField = null;
        FuzzyImprovementField cityField = null;
        FuzzyImprovementField zipField = null;
        FuzzyImprovementField houseNumField = null;
        FuzzyImprovementField supplierIdField = null;

        /// <summary>
        /// Values saved before the suffix is applied, which RenameFields2 writes back into
        /// LoadValueFrom.
        /// </summary>
        string tempStreetName = null;
        string tempCompanyName = null;
        string tempCityName = null;
        string tempHouseNum = null;
        string tempZipName = null;
        string tempSupplierIdName = null;

        /// <summary>
        /// Umbenennen von Feldern
        /// </summary>
        /// <param name="results"></param>
        /// <param name="config"></param>
        /// <param name="referenceField"></param>
        /// <param name="page"></param>
        public void RenameFields1(RecognitionResultSetBase results, FuzzyImprovementConfiguration config, string referenceField, int page)
        {
            // Only the first field of each type is used; a null result skips that type in both
            // methods.
            streetField = config.Fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.Street);
            companyField = config.Fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.Company);
            cityField = config.Fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.City);
            houseNumField = config.Fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.HouseNum);
            zipField = config.Fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.Zip);
            supplierIdField = config.Fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.SupplierId);

            // Cleared on every call so values saved by an earlier call never leak into a later
            // RenameFields2.
            tempStreetName = null;
            tempCompanyName = null;
            tempCityName = null;
            tempHouseNum = null;
            tempZipName = null;
            tempSupplierIdName = null;

            // Renaming runs only when the reference name ends in a digit, and only that last
            // character becomes the suffix: "Address12" yields "2".
            if (System.Text.RegularExpressions.Regex.IsMatch(referenceField, @"\d$"))
            {
                if (streetField != null)
                {
                    tempStreetName = streetField.Name;
                    // Example: Name "Street" and referenceField "Address2" give LoadValueFrom
                    // "Street2".
                    streetField.LoadValueFrom = streetField.Name + referenceField.Substring(referenceField.Length - 1);

                    if (results.PageResults.ContainsKey(page))
                    {
                        if (!results.PageResults[page].ContainsKey(streetField.LoadValueFrom))
                        {
                            // If the page has no key with the derived name, the loop tries Name+1,
                            // Name+2 and Name+3 in turn and stops at the first one present. If
                            // none is found, LoadValueFrom is left as Name+3. A page missing from
                            // PageResults skips this check.
                            for (int i = 1; i < 4; i++)
                            {
                                streetField.LoadValueFrom = streetField.Name + i;
                                if (results.PageResults[page].ContainsKey(streetField.LoadValueFrom))
                                    break;
                            }
                        }
                    }
                }

                // Company follows the same suffix and fallback rules as street.
                if (companyField != null)
                {
                    tempCompanyName = companyField.Name;
                    companyField.LoadValueFrom = companyField.Name + referenceField.Substring(referenceField.Length - 1);

                    if (results.PageResults.ContainsKey(page))
                    {
                        if (!results.PageResults[page].ContainsKey(companyField.LoadValueFrom))
                        {
                            for (int i = 1; i < 4; i++)
                            {
                                companyField.LoadValueFrom = companyField.Name + i;
                                if (results.PageResults[page].ContainsKey(companyField.LoadValueFrom))
                                    break;
                            }
                        }
                    }
                }

                // City, zip and supplier id take the suffix without checking whether the page has
                // that key.
                if (cityField != null)
                {
                    tempCityName = cityField.Name;
                    cityField.LoadValueFrom = cityField.Name + referenceField.Substring(referenceField.Length - 1);
                }

                if (zipField != null)
                {
                    tempZipName = zipField.Name;
                    zipField.LoadValueFrom = zipField.Name + referenceField.Substring(referenceField.Length - 1);
                }

                if (supplierIdField != null)
                {
                    tempSupplierIdName = supplierIdField.Name;
                    supplierIdField.LoadValueFrom = supplierIdField.Name + referenceField.Substring(referenceField.Length - 1);
                }

                // The house number is built from ExtractFromField rather than Name, both for the
                // saved value and as the base of the new LoadValueFrom.
                if (houseNumField != null)
                {
                    tempHouseNum = houseNumField.ExtractFromField;
                    houseNumField.LoadValueFrom = houseNumField.ExtractFromField + referenceField.Substring(referenceField.Length - 1);
                }
            }
        }
        /// <summary>
        /// Wieder auf die Namen zurücksetzen
        /// </summary>
        /// <param name="results"></param>
        /// <param name="config"></param>
        /// <param name="referenceField"></param>
        public void RenameFields2(RecognitionResultSetBase results, FuzzyImprovementConfiguration config, string referenceField)
        {
            // wieder auf ohne Zahl setzen
            if (System.Text.RegularExpressions.Regex.IsMatch(referenceField, @"\d$"))
            {
                // The write-back runs only if this referenceField also ends in a digit. Otherwise
                // the suffixed names set by RenameFields1 remain in place.
                if (streetField != null)
                {
                    streetField.LoadValueFrom = tempStreetName;
                }

                if (companyField != null)
                {
                    companyField.LoadValueFrom = tempCompanyName;
                }

                if (cityField != null)
                {
                    cityField.LoadValueFrom = tempCityName;
                }

                if (zipField != null)
                {
                    zipField.LoadValueFrom = tempZipName;
                }

                if (houseNumField != null)
                {
                    // Gets the saved ExtractFromField value, matching what RenameFields1 stored
                    // for the house number.
                    houseNumField.LoadValueFrom = tempHouseNum;
                }

                if (supplierIdField != null)
                {
                    supplierIdField.LoadValueFrom = tempSupplierIdName;
                }
            }
        }

    }
}
