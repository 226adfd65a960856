/*
 * Checks bank account and bank code pairs group by group, drops the groups whose pair fails
 * BankDataValidation.CheckBankCode, and returns the rest ordered by horizontal span, widest first.
 * In each group it takes the first result whose ArrayName matches each configured field name. When
 * only one of the two is present, it fetches the partner from the multi-result store with
 * _results.GetMultiResult, using the found result's ArrayIndex and the current Page. The id passed
 * to the check is DefaultId, or the inherited LCID when DefaultId is zero. Failing groups are set
 * to null in the caller's array before the final filter.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Static;
using System;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Get a valid combination of bank data beginning with the bank Account No and taking the
    /// best bank code
    /// 
    /// </summary>
    [Serializable]
    public class GetValidBankDataCombination : SorterBase
    {
        /// <summary>
        /// Default id handed to the bank code check. Zero makes SortResults fall back to the
        /// inherited LCID.
        /// </summary>
        private int defaultId = 1031;
        private string bankAccountFieldName = "BillStreet";
        private string bankCodeFieldName = "BillStreet";

        [valreza.AF.Common.Attributes.SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(LcidConfiguration), "", "", "Choose the default Country if the check fails", 0)]
        public int DefaultId
        {
            get { return defaultId; }
            set { defaultId = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the field names", "The bank account field name:", 2)]
        [Configurable(ConfigurationType.Fieldname)]
        public string BankAccountFieldName
        {
            get { return bankAccountFieldName; }
            set { bankAccountFieldName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the field names", "The bank code field name:", 2)]
        [Configurable(ConfigurationType.Fieldname)]
        public string BankCodeFieldName
        {
            get { return bankCodeFieldName; }
            set { bankCodeFieldName = value; }

        }

        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            // Null or empty input is logged as having no results and yields null, not an empty
            // array.
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort, null);
                return null;
            }

            // If either field name is unset, no pair can be formed, so the input comes back
            // unchanged and unsorted.
            if (String.IsNullOrEmpty(bankCodeFieldName) || String.IsNullOrEmpty(bankAccountFieldName)) return resultsArray;

            if (Testmode)
            {
                AddDetail("Start sorting with results", resultsArray, null);
            }

            RecognitionResult bankCodeResult = null;
            RecognitionResult bankAccountResult = null;
            int defLcid = 0;
            
            // A non-zero DefaultId always takes precedence over the inherited LCID.
            if (defaultId != 0)
            {
                defLcid = defaultId;
            }
            else
            {
                defLcid = LCID;
            }

            // The two results are reset per group, so a match found in an earlier group is not
            // carried into later groups that lack that field.
            for (int index = 0; index < resultsArray.Length; index++)
            {
                RecognitionResult[] results = resultsArray[index];
                // Null groups are skipped. They stay null and are removed by the final filter.
                if (results == null) continue;
                bankAccountResult = null;
                bankCodeResult = null;

                // The first match by ArrayName wins, and later results with the same ArrayName in
                // the group are ignored.
                if (results.Where(c => c.ArrayName == bankAccountFieldName).Any())
                {
                    bankAccountResult = results.Where(c => c.ArrayName == bankAccountFieldName).First();
                }
                if (results.Where(c => c.ArrayName == bankCodeFieldName).Any())
                {
                    bankCodeResult = results.Where(c => c.ArrayName == bankCodeFieldName).First();

                }
                // Both fields found in the same group: the pair is checked directly, and on
                // failure the group is nulled in place in resultsArray.
                if (bankAccountResult != null && bankCodeResult != null)
                {
                    if (!BankDataValidation.CheckBankCode(bankCodeResult.Text, bankAccountResult.Text, defLcid))
                        resultsArray[index] = null;
                    continue;
                }

                if (bankAccountResult != null)
                {
                    // Only the account was found, so the bank code is taken from the multi-result
                    // store at the account's ArrayIndex on this Page. Values are paired by index,
                    // not by group.
                    bankCodeResult = _results.GetMultiResult(bankCodeFieldName, bankAccountResult.ArrayIndex, Page);
                    if (bankCodeResult != null)
                    {
                        if (!BankDataValidation.CheckBankCode(bankCodeResult.Text, bankAccountResult.Text, defLcid))
                            resultsArray[index] = null;
                    }
                    else
                    {
                        results = null;
                    }
                    continue;
                }
                if(bankCodeResult != null)
                {
                    // Mirror of the account case: a lone bank code pulls its account from the
                    // store at the code's ArrayIndex.
                    bankAccountResult = _results.GetMultiResult(bankAccountFieldName, bankCodeResult.ArrayIndex, Page);
                    if (bankAccountResult != null)
                    {
                        if (!BankDataValidation.CheckBankCode(bankCodeResult.Text, bankAccountResult.Text, defLcid))
                            resultsArray[index] = null;
                    }
                    else
                    {
                        results = null;
                    }
                    continue;
                }
                results = null;
            }

            // Span is the rightmost Right minus the leftmost Left in a group. For example, a group
            // covering 100..400 (span 300) is placed before one covering 50..200 (span 150).
            var result = resultsArray.Where(c => c != null)
                                     .OrderByDescending(c => c.Max(x => x.Region.Right) - c.Min(x => x.Region.Left));
            return result.ToArray();
        }

    }
}
