/*
 * Marks every recognized BankCode result as valid. An AccountNo result with the same ArrayIndex is
 * also marked valid when BankDataValidation.CheckBankCode accepts the pair with 1031 as its last
 * argument. Results are changed in place, and Validate returns null instead of a ValidationResult.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Static;
using System.Linq;

namespace valreza.Recognition.Validation
{
    [Serializable]
    public class ValidationBankData : ValidationBase
    {
        #region methods

        public override string ToString()
        {
            return "Validate Bank data";
        }

        public override ValidationResult Validate()
        {

            List<RecognitionResult> bankCodeResults = this.GetMultiRecognitionResults("BankCode");
            List<RecognitionResult> accountNoResults = this.GetMultiRecognitionResults("AccountNo");
            if ((bankCodeResults != null) && (bankCodeResults.Count > 0))
            {
                foreach(RecognitionResult bankResult in bankCodeResults)
                {
                    // The bank code is set valid before and independently of the check, even when
                    // no account number matches it.
                    bankResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.AfterSchedulerProcessing, MatchingValidity.CompleteMatch);

                    if ((accountNoResults != null) && accountNoResults.Where(c => c.ArrayIndex == bankResult.ArrayIndex).Any())
                    {
                        // When several account results share the index, only the first is checked.
                        // One that fails the check keeps whatever validity it already had.
                        RecognitionResult accountNoResult = accountNoResults.Where(c => c.ArrayIndex == bankResult.ArrayIndex).First();
                        if (BankDataValidation.CheckBankCode(bankResult.Text, accountNoResult.Text, 1031))
                            accountNoResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.AfterSchedulerProcessing, MatchingValidity.CompleteMatch);
                    }
                }
                    

            }
            return null; // always return null!!!!
        }


        #endregion
    }
}
