/*
 * Keeps only the account number results that pass the bank code check against at least one bank
 * code in the multi-result store, and links each one to that code. Bank codes are read through
 * GetMultiRecognitionResults, and with none available the sorter returns null. Each "AccountNo"
 * candidate from the input groups is tested against the codes in store order using the fixed id
 * 1031. On the first pass, the candidate is rewritten and emitted as its own one-element group.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Exceptions;
using valreza.Recognition.Static;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// This is a result soter who performes the bank code validation on the results array.
    /// She uses the bank code digits or the countrycode and a static bank code validation library,
    /// to assure that the results bank code is a valid bank code.
    /// 
    /// This only works if the bank code is recognised correctly.
    /// </summary>
    [Serializable]
    public class ResultSorterAccountNo : SorterBase
    {

        #region Public Functions

        #region Overrides
        public override string ToString()
        {
            return "Get the correct account no related to the bankcode";
        }

        private List<RecognitionResult> CleanUpResults(RecognitionResult result, List<RecognitionResult> results)
        {
           
            return results;
        }

        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort, null);
                return null;
            }

            if (Testmode)
            {
                AddDetail("Start sorting with results", resultsArray, null);
            }

            // Bank codes come from the shared multi-result store, not from resultsArray.
            List<RecognitionResult> bankCodes = GetMultiRecognitionResults("BankCode");

            List<RecognitionResult> bankAccounts = GetMultiRecognitionResults("AccountNo");

            // Without any bank code no candidate can be validated, so null is returned.
            if (bankCodes == null || bankCodes.Count == 0)
                return null;

            if (bankAccounts == null) bankAccounts = new List<RecognitionResult>();

            List<RecognitionResult> results = new List<RecognitionResult>();

            foreach (RecognitionResult[] foo in resultsArray)
            {
                var bar = foo?.Where(v => (v != null) && (v.ItemName == "AccountNo"));

                if(bar != null && bar.Any())
                {
                    results.AddRange(bar);
                }
            }

            List<RecognitionResult[]> newResults = new List<RecognitionResult[]>();

            foreach (RecognitionResult res in results)
            {
                foreach (RecognitionResult code in bankCodes)
                {
                    // Codes are tried in store order, and the first passing code wins. An account
                    // valid for several codes is linked to the earliest one.
                    if (BankDataValidation.CheckBankCode(code.Text, res.Text, 1031))
                    {
                        // The result object is changed in place, so the groups in the caller's
                        // resultsArray see the new ArrayName, ArrayIndex, Identifier and
                        // RecognitionType too.
                        res.ArrayName = "AccountNo";
                        res.ArrayIndex = code.ArrayIndex;
                        res.Identifier = this.Identifier;
                      
                        res.RecognitionType = RecognitionType.GetBankPaymentData;

                        newResults.Add(new RecognitionResult[] { res });

                        break;
                    }
                }
            }
            // Returns an empty array when no account passes any code.
            return newResults.ToArray();
        }
        #endregion    // Overrides

        #endregion    // Public Functions
    }
}
