/*
 * Holds the expected bank code and account number of one bank entry and checks a recognized
 * BankData against them. Compare scores both values and, when both match exactly, marks both this
 * entry and the BankData. Percent turns the two scores into one number.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Comparer;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    class BankImproveresult
    {
        private bool found = false;
        private AddressImproveResult bankCode = new AddressImproveResult();
        private AddressImproveResult accountNo = new AddressImproveResult();


        public int Percent
        {
            get
            {
                // The bank code acts as a gate: unless it scored 100 the result is 0. Otherwise it
                // is 100 plus the account score, for example 100 + 80 = 180.
                if (bankCode == null || bankCode.Percent != 100)
                    return 0;
                else if (accountNo == null)
                {
                    return 100;
                }
                else
                {
                    return 100 + accountNo.Percent;
                }
            }
        }

        public bool Found
        {
            set { found = value; }
            get { return found; }
        }

        public bool Compare(BankData bankData)
        {
            if (bankCode != null)
            {
                accountNo.Percent = 0;
                bankCode.Percent = 0;

                if (!String.IsNullOrEmpty(accountNo.DataValue) && bankData.AccountNo.Value == accountNo.DataValue)
                {
                    accountNo.Percent = 100;
                }
                else
                {
                    // Without an exact match, the account number gets a fuzzy quote from the
                    // shared bank comparer; a score of 100 is still needed below to mark the entry
                    // as found.
                    accountNo.Percent = ((ComparerBase)FuzzyAddressChecker.BankComparer).GetMatchingQuote(accountNo.DataValue, bankData.AccountNo.Value);
                }

                // The bank code has no fuzzy step: it scores 100 on an exact, non-empty match and
                // stays 0 otherwise.
                if (!String.IsNullOrEmpty(bankCode.DataValue) && bankData.BankCode.Value == bankCode.DataValue)
                {
                    bankCode.Percent = 100;
                }

                if (accountNo.Percent == 100 && bankCode.Percent == 100)
                {
                    found = true;
                    bankData.Valid = true;
                    return true;
                }
            }
            return false;
        }

        public AddressImproveResult BankCode
        {
            set { bankCode = value; }
            get { return bankCode; }
        }
        public AddressImproveResult AccountNo
        {
            set { accountNo = value; }
            get { return accountNo; }
        }
    }
}
