/*
 * Chooses a database candidate for a recognized address. Improve reads the query output column by
 * column and builds one AddressImproveResults per candidate row. It scores that row's fields
 * against the recognized values with this instance's comparers and passes the result to
 * FuzzyAddressChecker4Recognition.CheckSucceed. The first row that either carries the recognized
 * supplier Id or gets a non-zero match type is written into addressData by FinalizeAddressData.
 * Succeed is then set and the method returns, so later rows are never examined.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using valreza.AF.Common.Fuzzy;
using valreza.Core.DataConnection;
using valreza.Recognition.ScriptDataConnection;
using valreza.AF.Common.Comparer;
namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    class StandardAddressImprover : AddressImprovementBase
    {
        /// <summary>
        /// Comparer instances belong to this improver and are reused for every candidate row.
        /// </summary>
        FuzzySearch fuzzySearch = new FuzzySearch();
        PhoneFaxComparer phoneFaxComparer = new PhoneFaxComparer();
        WebsiteComparer websiteComparer = new WebsiteComparer();
        EmailComparer emailComparer = new EmailComparer();
        ZipCodeComparer zipComparer = new ZipCodeComparer();
        VatIdComparer vatIdComparer = new VatIdComparer();
        CityComparer cityComparer = new CityComparer();
        TaxNumberComparer taxNoComparer = new TaxNumberComparer();
        CompanyComparer companyComparer = new CompanyComparer();
        StreetComparer streetComparer = new StreetComparer();
        /// <summary>
        /// Number of candidate rows from the latest Improve call; CheckSucceed requires it to be 1
        /// for its single-candidate rules.
        /// </summary>
        int indicesCount = 0;
        bool foundbyVat = false;
        public override void Improve(DataOutput output, IScriptDataConnection dataCon, AddressData addressData, bool vatEnough)
        {
            // Succeed is reset first, so a failed query or a run that accepts no row reports
            // false.
            Succeed = false;
            if (output.Succeed)
            {
                // Name1 fixes the row count. Every other column is indexed with the same i, so
                // each column must hold at least that many entries.
                indicesCount = output.QueryResult["Name1"].Length;
                Dictionary<int, int> indices = new Dictionary<int, int>();
                var name = addressData.Name.Value;
                var street = addressData.Street.Value;
                var city = addressData.City.Value;
                var zip = addressData.ZipCode.Value;
                var phone = addressData.Phone.Value;
                var fax = addressData.Fax.Value;
                var email = addressData.EMail.Value;
                var vatId = addressData.VatId.Value;
                var taxNo = addressData.TaxNo.Value;
                var website = addressData.Website.Value;
                var country = addressData.Country.Value;
                // Optional columns are probed once outside the loop; when a column is missing, its
                // DataValue is never assigned for any row.
                var hasPhone = output.QueryResult.ContainsKey("Phone");
                var hasFax = output.QueryResult.ContainsKey("Fax");
                var hasWebsite = output.QueryResult.ContainsKey("Website");
                var hasTaxno = output.QueryResult.ContainsKey("TaxNumber");
                var hasVatid = output.QueryResult.ContainsKey("Vatid");
                var hasEmail = output.QueryResult.ContainsKey("EMail");
                var hasBankCode = output.QueryResult.ContainsKey("BankCode");
                var hasAccountNo = output.QueryResult.ContainsKey("AccountNo");
                for (int i = 0; i < output.QueryResult["Name1"].Length; i++)
                {
                    var improveResult = new AddressImproveResults();

                    // SupplierId, Name1, Street, Zip, City and Country are read without a presence
                    // check.
                    improveResult.Id.DataValue = output.QueryResult["SupplierId"][i];
                    improveResult.Name.DataValue = output.QueryResult["Name1"][i];
                    improveResult.Street.DataValue = output.QueryResult["Street"][i];
                    improveResult.Zip.DataValue = output.QueryResult["Zip"][i];
                    improveResult.City.DataValue = output.QueryResult["City"][i];
                    improveResult.Country.DataValue = output.QueryResult["Country"][i];
                    if (hasPhone) improveResult.Phone.DataValue = output.QueryResult["Phone"][i];
                    if (hasFax) improveResult.Fax.DataValue = output.QueryResult["Fax"][i];
                    if (hasWebsite) improveResult.Website.DataValue = output.QueryResult["Website"][i];
                    if (hasVatid) improveResult.VatId.DataValue = output.QueryResult["Vatid"][i];
                    if (hasTaxno) improveResult.TaxNo.DataValue = output.QueryResult["TaxNumber"][i];
                    if (hasEmail) improveResult.Email.DataValue = output.QueryResult["EMail"][i];
                    // Bank data needs both columns. Each row yields one bank result, which is
                    // added to improveResult.BankDatas before CompareBankData runs, so
                    // CheckSucceed reads it as the first entry.
                    if (hasBankCode && hasAccountNo)
                    {
                        var bankResult = new BankImproveresult();

                        bankResult.BankCode.DataValue = output.QueryResult["BankCode"][i];
                        bankResult.AccountNo.DataValue = output.QueryResult["AccountNo"][i];
                        improveResult.BankDatas.Add(bankResult);
                        // bankIndex and highestBankQuote restart for each row; when no comparison
                        // scores above 0, entry 0 is used.
                        var bankIndex = 0;
                        int highestBankQuote = 0;
                        bool foundByBx = false;
                        // Searches the recognized bank entries for the best fit and stops at the
                        // first one that is Found. Compare leaves the outcome of the latest
                        // comparison on bankResult, so without a hit the best-scoring entry is
                        // compared once more. For example, Percents 40, 90 and 60 with none found
                        // give bankIndex 1 and a final comparison against entry 1.
                        if (addressData.BankDatas != null && addressData.BankDatas.Count > 0)
                        {
                            var bankPosition = 0;
                            foreach (var compareBank in addressData.BankDatas)
                            {
                                bankResult.Compare(compareBank);
                                if (bankResult.Percent > highestBankQuote)
                                {
                                    bankIndex = bankPosition;
                                    highestBankQuote = bankResult.Percent;
                                }
                                if (bankResult.Found)
                                {
                                    foundByBx = true;
                                    break;
                                }
                                bankPosition++;
                            }
                            if (!foundByBx)
                            {
                                bankResult.Compare(addressData.BankDatas[bankIndex]);
                            }
                        }
                    }

                    // Scoring follows the same rule as Check: only fields with recognized text
                    // receive a Percent.
                    if (!String.IsNullOrEmpty(name))
                    {
                        improveResult.Name.Percent = companyComparer.GetMatchingQuote(name, improveResult.Name.DataValue);
                    }
                    if (!String.IsNullOrEmpty(street))
                    {
                        improveResult.Street.Percent = streetComparer.GetMatchingQuote(street, improveResult.Street.DataValue);
                    }
                    if (!String.IsNullOrEmpty(zip))
                    {
                        improveResult.Zip.Percent = zipComparer.GetMatchingQuote(zip, improveResult.Zip.DataValue);
                    }
                    if (!String.IsNullOrEmpty(city))
                    {
                        improveResult.City.Percent = cityComparer.GetMatchingQuote(city, improveResult.City.DataValue);
                    }
                    if (!String.IsNullOrEmpty(phone))
                    {
                        improveResult.Phone.Percent = phoneFaxComparer.GetMatchingQuote(phone, improveResult.Phone.DataValue);
                    }
                    if (!String.IsNullOrEmpty(fax))
                    {
                        improveResult.Fax.Percent = phoneFaxComparer.GetMatchingQuote(fax, improveResult.Fax.DataValue);
                    }
                    if (!String.IsNullOrEmpty(website))
                    {
                        improveResult.Website.Percent = websiteComparer.GetMatchingQuote(website, improveResult.Website.DataValue);
                    }
                    if (!String.IsNullOrEmpty(email))
                    {
                        improveResult.Email.Percent = emailComparer.GetMatchingQuote(email, improveResult.Email.DataValue);
                    }
                    if (!String.IsNullOrEmpty(vatId))
                    {
                        improveResult.VatId.Percent = vatIdComparer.GetMatchingQuote(vatId, improveResult.VatId.DataValue);
                    }
                    if (!String.IsNullOrEmpty(taxNo))
                    {
                        improveResult.TaxNo.Percent = taxNoComparer.GetMatchingQuote(taxNo, improveResult.TaxNo.DataValue);
                    }
                    // Recognized bank entries are also compared through CompareBankData, after
                    // bankResult is already in BankDatas.
                    if (addressData.BankDatas.Count > 0)
                    {
                        foreach (var bankData in addressData.BankDatas)
                        {
                            improveResult.CompareBankData(bankData);
                        }
                    }
                    // The rate is computed for every row, but the supplier Id test below takes
                    // precedence over it.
                    var succeedRate = FuzzyAddressChecker4Recognition.CheckSucceed(improveResult, indicesCount, vatEnough);
                    // A matching supplier Id accepts the row as type 1 even when succeedRate is 0;
                    // an empty recognized Id never matches.
                    if (!String.IsNullOrEmpty(addressData.Id.Value) && improveResult.Id.DataValue == addressData.Id.Value)
                    {
                        // Address exists already, take with Id, add results
                        FuzzyAddressChecker4Recognition.FinalizeAddressData(addressData, improveResult, 1);
                        Succeed = true;
                        return;
                    }
                    else if (succeedRate > 0)
                    {
                        // Type of Succeed != 0, FinalizeAddressData
                        FuzzyAddressChecker4Recognition.FinalizeAddressData(addressData, improveResult, succeedRate);
                        // Succeed is set for type 1 and type 2 alike; only the fields' Valid flags
                        // differ between them.
                        Succeed = true;
                        return;
                    }
                }
                if (indices.Count > 0)
                {
                    if (CheckSucceedFinal(indices))
                    {
                    }
                }
            }
        }

        private bool CheckSucceedFinal(Dictionary<int, int> indices)
        {
            var sorted = indices.OrderBy(v => v.Value);

            return false;
        }
    }
}
