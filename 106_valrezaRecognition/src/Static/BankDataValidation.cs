/*
 * Checks a bank code and account number pair for one locale, using a check-method lookup and an
 * account verifier that all calls share.
 */
using valreza.BankAccount.Verification;

namespace valreza.Recognition.Static
{
    public static class BankDataValidation
    {
        /// <summary>
        /// Created once when the class is first used and reused by every call.
        /// </summary>
        private static BankAccountVerification_de verification_DE = new BankAccountVerification_de();
        private static retrieveBLZCheckMethod retrieveCheckMethod_DE = new retrieveBLZCheckMethod();

        /// <summary>
        /// Performs the CheckBank operation on the BankDataValidation component within the Static namespace. Returns boolean.
        /// </summary>
        public static bool CheckBankCode(string BankCode, string AccountNo, int LCID)
        {
            // Returns false at once if either the bank code or the account number is null or
            // empty.
            if (string.IsNullOrEmpty(BankCode) || string.IsNullOrEmpty(AccountNo))
            {
                return false;
            }
            else
            {
                string checkMethod;

                switch (LCID)
                {
                    // Only locale ID 1031 is handled: the bank code selects a check method, and
                    // the account number is verified with it. Any other locale ID gives false.
                    case 1031:
                        checkMethod = retrieveCheckMethod_DE.getCheckMethod(BankCode);
                        return verification_DE.verifyAccount(AccountNo, checkMethod);
                    default:
                        return false;
                }     
            }
        }

    }
}
