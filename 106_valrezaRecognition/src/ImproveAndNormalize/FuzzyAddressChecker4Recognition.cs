/*
 * Scores a recognized address against one candidate record and decides whether to accept it. Check
 * copies the recognized values and fills Percent on each field of improveResults whose recognized
 * value is non-empty, using the shared comparers of FuzzyAddressChecker. It also compares every
 * recognized bank entry, then asks CheckSucceed for a match type. CheckSucceed returns 0 for no
 * match, 1 for a firm match and 2 for a weaker one. On 1 or 2, FinalizeAddressData overwrites the
 * recognized address with the candidate's values field by field, and only type 1 marks them valid.
 * StandardAddressImprover calls CheckSucceed and FinalizeAddressData directly.
 */
using System;
using System.Linq;
using valreza.AF.Common.Fuzzy;
namespace valreza.Recognition.ImproveAndNormalize
{
    public class FuzzyAddressChecker4Recognition
    {
        /// <summary>
        /// Static copies of the recognized values, written at the start of every Check and read
        /// only within that call.
        /// </summary>
        private static string name;
        private static string street;
        private static string city;
        private static string zip;
        private static string phone;
        private static string fax;
        private static string email;
        private static string vatId;
        private static string taxNo;
        private static string website;
        private static string country;
        internal static bool Check(AddressImproveResults improveResults, AddressData addressData, int indicesCount, bool vatEnough)
        {
            // An empty recognized value skips its comparison below, so that field's Percent keeps
            // whatever improveResults already holds.
            name = addressData.Name.Value;
            street = addressData.Street.Value;
            city = addressData.City.Value;
            zip = addressData.ZipCode.Value;
            phone = addressData.Phone.Value;
            fax = addressData.Fax.Value;
            email = addressData.EMail.Value;
            vatId = addressData.VatId.Value;
            taxNo = addressData.TaxNo.Value;
            website = addressData.Website.Value;
            country = addressData.Country.Value;

            if (!String.IsNullOrEmpty(name))
            {
                improveResults.Name.Percent = FuzzyAddressChecker.CompanyComparer.GetMatchingQuote(name, improveResults.Name.DataValue);
            }
            if (!String.IsNullOrEmpty(street))
            {
                improveResults.Street.Percent = FuzzyAddressChecker.StreetComparer.GetMatchingQuote(street, improveResults.Street.DataValue);
            }
            if (!String.IsNullOrEmpty(zip))
            {
                improveResults.Zip.Percent = FuzzyAddressChecker.ZipComparer.GetMatchingQuote(zip, improveResults.Zip.DataValue);
            }
            if (!String.IsNullOrEmpty(city))
            {
                improveResults.City.Percent = FuzzyAddressChecker.CityComparer.GetMatchingQuote(city, improveResults.City.DataValue);
            }
            if (!String.IsNullOrEmpty(phone))
            {
                improveResults.Phone.Percent = FuzzyAddressChecker.PhoneFaxComparer.GetMatchingQuote(phone, improveResults.Phone.DataValue);
            }
            if (!String.IsNullOrEmpty(fax))
            {
                improveResults.Fax.Percent = FuzzyAddressChecker.PhoneFaxComparer.GetMatchingQuote(fax, improveResults.Fax.DataValue);
            }
            if (!String.IsNullOrEmpty(website))
            {
                improveResults.Website.Percent = FuzzyAddressChecker.WebsiteComparer.GetMatchingQuote(website, improveResults.Website.DataValue);
            }
            if (!String.IsNullOrEmpty(email))
            {
                improveResults.Email.Percent = FuzzyAddressChecker.EmailComparer.GetMatchingQuote(email, improveResults.Email.DataValue);
            }
            if (!String.IsNullOrEmpty(vatId))
            {
                improveResults.VatId.Percent = FuzzyAddressChecker.VatIdComparer.GetMatchingQuote(vatId, improveResults.VatId.DataValue);
            }
            if (!String.IsNullOrEmpty(taxNo))
            {
                improveResults.TaxNo.Percent = FuzzyAddressChecker.TaxNoComparer.GetMatchingQuote(taxNo, improveResults.TaxNo.DataValue);
            }
            // Every recognized bank entry is compared, but CheckSucceed later consults only the
            // first entry of improveResults.BankDatas.
            if (addressData.BankDatas.Count > 0)
            {
                foreach (var bankData in addressData.BankDatas)
                {
                    improveResults.CompareBankData(bankData);
                }
            }

            // A non-zero type makes Check rewrite addressData before returning true; on 0,
            // addressData is left unchanged.
            int succeedType = CheckSucceed(improveResults, indicesCount, vatEnough);
            if (succeedType > 0)
            {
                FinalizeAddressData(addressData, improveResults, succeedType);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rules are tried top to bottom and the first one that holds decides, so reordering rules
        /// changes results. For example, Zip 100, Street 85, Website 50, and Fax and Phone 0 with a
        /// single candidate fails the rule that ends in the website check. It then reaches the next
        /// rule, which returns 2.
        /// </summary>
        internal static int CheckSucceed(AddressImproveResults improveResults, int indicesCount, bool vatEnough)
        {
            // With vatEnough, a single candidate row is accepted on an exact VAT id or tax number
            // alone, or on a tax number above 80 together with an exact phone or fax.
            if (vatEnough)
            {
                if (improveResults.VatId.Percent == 100 && indicesCount == 1)
                {
                    return 1;
                }
                if (improveResults.TaxNo.Percent == 100 && indicesCount == 1)
                {
                    return 1;
                }
                if (improveResults.TaxNo.Percent > 80 && improveResults.Phone.Percent == 100 && indicesCount == 1)
                {
                    return 1;
                }
                if (improveResults.TaxNo.Percent > 80 && improveResults.Fax.Percent == 100 && indicesCount == 1)
                {
                    return 1;
                }
            }
            // Many rules require indicesCount == 1, meaning the query returned one candidate row,
            // before they accept partial name or street matches.
            if (indicesCount == 1 && improveResults.Name.Percent == 100 &&
                (improveResults.Street.Percent > 80 || improveResults.City.Percent == 100))
            {
                return 1;
            }
            if (improveResults.City.Percent == 100 && improveResults.Street.Percent > 90 && improveResults.TaxNo.Percent > 90 &&
                (improveResults.Fax.Percent > 85 || improveResults.Phone.Percent > 85))
            {
                return 1;
            }

            // Bank rules look only at the first bank entry and accept it when it is Found or, in
            // the second rule, when its Percent exceeds 180.
            if (improveResults.BankDatas != null && improveResults.BankDatas.Count > 0)
            {
                if (improveResults.City.Percent > 70 &&
                    improveResults.VatId.Percent > 90)
                {
                    if (improveResults.BankDatas.ElementAt(0).Found)
                    {
                        return 1;
                    }
                }

                if (improveResults.VatId.Percent == 100 ||
                    improveResults.TaxNo.Percent == 100)
                {
                    if (improveResults.BankDatas.ElementAt(0).Found ||
                        improveResults.BankDatas.ElementAt(0).Percent > 180)
                    {
                        return 1;
                    }
                }
            }

            if (improveResults.TaxNo.Percent > 90 &&
                improveResults.City.Percent == 100 &&
                improveResults.Street.Percent == 100)
            {
                return 1;
            }
            if (indicesCount == 1 && improveResults.Name.Percent > 90 && (improveResults.Zip.Percent == 100 || improveResults.City.Percent == 100) && improveResults.VatId.Percent == 100)
            {
                return 1;
            }

            if (improveResults.Name.Percent > 80 && 
                (improveResults.Street.Percent > 80 || improveResults.City.Percent > 80) && 
                (improveResults.VatId.Percent == 100 || improveResults.TaxNo.Percent == 100))
            {
                return 1;
            }

            if (improveResults.VatId.Percent == 100 && improveResults.Website.Percent == 100 && (improveResults.Zip.Percent == 100 || improveResults.City.Percent == 100))
            {
                return 1;
            }

            if (improveResults.Name.Percent > 70 && improveResults.Street.Percent > 70 && (improveResults.Zip.Percent > 75 || improveResults.City.Percent > 75))
            {
                return 1;
            }
            // The middle clause holds when Website exceeds 90 or Fax is exactly 100, and Phone at
            // 100 satisfies it alone. For example, Zip 100, Street 85 and Website 95 return 1.
            if (improveResults.Zip.Percent == 100 && improveResults.Street.Percent >= 80 && (!(improveResults.Website.Percent <= 90 && improveResults.Fax.Percent != 100) || improveResults.Phone.Percent == 100))
            {
                return 1;
            }
            // The same zip and street test without the contact check yields only type 2, and only
            // for a single candidate.
            if (improveResults.Zip.Percent == 100 && improveResults.Street.Percent >= 80 && indicesCount == 1)
            {
                return 2;
            }

            if (improveResults.Zip.Percent > 90 && improveResults.VatId.Percent == 100 && improveResults.Street.Percent >= 70)
            {
                return 1;
            }
            if ((improveResults.Phone.Percent > 90 || improveResults.Fax.Percent > 90) && improveResults.VatId.Percent == 100)
            {
                return 1;
            }
            if ((improveResults.Phone.Percent == 100 || improveResults.Fax.Percent == 100) && improveResults.Name.Percent >= 60 && improveResults.Zip.Percent == 100)
            {
                return 1;
            }
            if (indicesCount == 1 && improveResults.Name.Percent > 60 && improveResults.Street.Percent > 90 && (improveResults.Zip.Percent == 100 || improveResults.City.Percent == 100))
            {
                return 2;
            }
            if (indicesCount == 1 && improveResults.Name.Percent > 50 && improveResults.Street.Percent > 85 && (improveResults.City.Percent == 100 || improveResults.Zip.Percent == 100))
            {
                return 2;
            }
            // Accepts a candidate that has no street when the name matches above 90 and the city
            // or zip matches exactly.
            if (indicesCount == 1 && improveResults.Name.Percent > 90 && string.IsNullOrEmpty(improveResults.Street.DataValue) && (improveResults.City.Percent == 100 || improveResults.Zip.Percent == 100))
            {
                return 2;
            }
            if (indicesCount == 1 && improveResults.VatId.Percent > 80 && improveResults.Website.Percent == 100 && improveResults.Phone.Percent == 100 && improveResults.Fax.Percent == 100)
            {
                return 2;
            }
            if (improveResults.City.Percent == 100 && improveResults.Street.Percent == 100 && improveResults.Zip.Percent == 100 && improveResults.Name.Percent > 30)
            {
                return 2;
            }
           
            // 0 means no rule matched: Check then returns false, and StandardAddressImprover moves
            // on to its next candidate row.
            return 0;
        }
        /// <summary>
        /// Applies the candidate to all twelve address fields, including Id and Country, which
        /// Check never scores; bank data is not written back.
        /// </summary>
        internal static void FinalizeAddressData(AddressData addressData, AddressImproveResults addressImproveResult, int type)
        {
            CheckFieldImproveCombination(addressData.Id, addressImproveResult.Id, type);
            CheckFieldImproveCombination(addressData.City, addressImproveResult.City, type);
            CheckFieldImproveCombination(addressData.ZipCode, addressImproveResult.Zip, type);
            CheckFieldImproveCombination(addressData.Street, addressImproveResult.Street, type);
            CheckFieldImproveCombination(addressData.Name, addressImproveResult.Name, type);
            CheckFieldImproveCombination(addressData.Phone, addressImproveResult.Phone, type);
            CheckFieldImproveCombination(addressData.Fax, addressImproveResult.Fax, type);
            CheckFieldImproveCombination(addressData.EMail, addressImproveResult.Email, type);
            CheckFieldImproveCombination(addressData.Website, addressImproveResult.Website, type);
            CheckFieldImproveCombination(addressData.TaxNo, addressImproveResult.TaxNo, type);
            CheckFieldImproveCombination(addressData.VatId, addressImproveResult.VatId, type);
            CheckFieldImproveCombination(addressData.Country, addressImproveResult.Country, type);

        }
        internal static bool CheckFieldImproveCombination(AddressDataField field, AddressImproveResult result, int type)
        {
            // An empty candidate value flags the field for removal, and an empty recognized value
            // flags it for creation. Both flags can be set at once, and the value is overwritten
            // afterwards in either case.
            if (String.IsNullOrEmpty(result.DataValue))
                field.RemoveField = true;
            if (String.IsNullOrEmpty(field.Value))
                field.CreateField = true;
            field.Value = result.DataValue;
            // Below 50 percent the field's region is marked empty. For example, an empty
            // recognized zip against candidate "12345" with Percent 0 sets both CreateField and
            // EmptyRegion.
            if (result.Percent < 50)
            {
                field.EmptyRegion = true;
            }

            // Only type 1 marks the field valid; type 2 still copies the value but leaves Valid as
            // it was.
            if (type == 1)
            {
                field.Valid = true;
                
            }
            // The result is always false and FinalizeAddressData does not read it.
            return false;
        }

    }
}
