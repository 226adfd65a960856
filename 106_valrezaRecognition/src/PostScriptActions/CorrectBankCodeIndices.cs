/*
 * Re-pairs bank code and account number multi-field results so that each pair shares a new
 * consecutive array index. CorrectIndices reads both lists under their export names and removes
 * every item from the result set. It then pairs each bank code with the first account number of
 * equal index, resets the stored index counters, and writes each bank code back with its pair
 * under a fresh index. Account numbers that found no bank code stay at index 0 and are removed.
 * The combinations field carries the pairing from the first pass to the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.PostScriptActions
{
    [Serializable]
    class CorrectBankCodeIndices : PostScriptActionBase
    {
        public override string ToString()
        {
            return "Correct the array index of bankdata fields";
        }

        public override void Process()
        {
            CorrectIndices();
        }

        /// <summary>
        /// Maps each bank code to its matched account number or to null. It is rebuilt on every
        /// run, and Dictionary.Add throws if the same bank code object appears twice in the list.
        /// </summary>
        private Dictionary<RecognitionResult, RecognitionResult> combinations = null;

        /// <summary>
        /// Either list may be null; each item present is taken out of the result set.
        /// </summary>
        private void RemoveAllResults(List<RecognitionResult> bankCodes, List<RecognitionResult> accountNos)
        {
            if (accountNos != null)
            {
                foreach (RecognitionResult r in accountNos)
                {
                    _results.RemoveResult(r);
                }
            }

            if (bankCodes != null)
            {
                foreach (RecognitionResult r in bankCodes)
                {
                    _results.RemoveResult(r);
                }
            }
        }

        private void CorrectIndices()
        {
            FieldConfiguration bankCodeConfig = GetFieldConfiguration("BankCode");
            FieldConfiguration accountNoConfig = GetFieldConfiguration("AccountNo");

            string bankCodeName = "BankCode";
            string accountNoName = "AccountNo";

            // A non-empty configured export name replaces the default lookup name for that field.
            if (bankCodeConfig != null)
            {
                if (!String.IsNullOrEmpty(bankCodeConfig.ExportName))
                {
                    bankCodeName = bankCodeConfig.ExportName;
                }
            }

            if (accountNoConfig != null)
            {
                if (!String.IsNullOrEmpty(accountNoConfig.ExportName))
                {
                    accountNoName = accountNoConfig.ExportName;
                }
            }
            var bankCodes = _results.GetMultiResultsFromFields(bankCodeName);
            var accountNos = _results.GetMultiResultsFromFields(accountNoName);

            combinations = new Dictionary<RecognitionResult, RecognitionResult>();
            
            // Everything is removed first so that only the re-indexed pairs are added back below.
            RemoveAllResults(bankCodes, accountNos);

            if (bankCodes == null)
                return;

            foreach (var bankCode in bankCodes)
            {
                RecognitionResult accountNo = null;

                if (accountNos != null)
                {
                    // If several account numbers share an index, only the first one pairs; the
                    // rest keep index 0 later and are deleted.
                    accountNo = accountNos.FirstOrDefault(c => c.ArrayIndex == bankCode.ArrayIndex);
                }

                combinations.Add(bankCode, accountNo);
            }

            if (accountNos != null)
            {
                foreach (var accountNo in accountNos)
                {
                    // Zeroing marks every account number as unpaired; the loop below overwrites
                    // the index only for paired ones.
                    accountNo.ArrayIndex = 0;
                }
            }

            _results.ResetArrayIndex("AccountNo");
            _results.ResetArrayIndex("BankCode");

            if (bankCodes != null)
            {
                int lastI = 1;

                foreach (var bankCode in bankCodes)
                {
                    int curI = lastI;

                    // Example: bank codes with indexes 2 and 5, account numbers with indexes 2 and
                    // 3. Bank code 2 and its account become index 1. Bank code 5 takes the next
                    // index from GetNextIndex and has no account. Account 3 stays at 0.
                    if (lastI != 1)
                        curI = _results.GetNextIndex("BankCode");

                    lastI++;

                    RecognitionResult accountNo = combinations[bankCode];

                    bankCode.ArrayIndex = curI;

                    if (_results.Fields.ContainsKey(bankCode.ItemName))
                    {
                        _results.Fields[bankCode.ItemName] = bankCode;
                    }
                    else
                    {
                        _results.Fields.Add(bankCode.ItemName, bankCode);
                    }

                    if (accountNo != null)
                    {
                        accountNo.ArrayIndex = curI;
                        if (_results.Fields.ContainsKey(accountNo.ItemName))
                        {
                            _results.Fields[accountNo.ItemName] = accountNo;
                        }
                        else
                        {
                            _results.Fields.Add(accountNo.ItemName, accountNo);
                        }
                    }

                    curI = _results.GetNextIndex("AccountNo");
                }
            }

            if(accountNos != null)
            {
                // Where is evaluated lazily here, after the re-indexing, so it sees the final
                // indexes.
                var accountsToDelete = accountNos.Where(v => v.ArrayIndex == 0);

                foreach(var accountNo in accountsToDelete)
                {
                    _results.RemoveResult(accountNo);
                }
            }
        }
    }
}
