/*
 * Defines the internal field names used for supplier data (name, address, bank accounts, contact,
 * tax numbers and values read from the database) and answers whether a given name belongs to that
 * set. GetAllInternalNames fills a static cache from the base class's type-based overload, called
 * with this type, on any call that finds the cache empty. IsSupplierField then checks membership
 * in that cached list, which is shared by all callers for the life of the process.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.Constants
{
    /// <summary>
    /// Derives from InternalNameBase, whose GetAllInternalNames(Type) overload supplies the name
    /// list; the parameterless static method below hides the base version through the new modifier.
    /// </summary>
    public class SupplierConstantFieldNames : InternalNameBase
    {
        public const string FNAME_NUMBER = "SupplierRefId";
        public const string FNAME_NAME = "BillCompany";
        public const string FNAME_STREET = "BillStreet";
        public const string FNAME_HOUSENO = "BillHouseNo";
        public const string FNAME_ZIP = "BillZipCode";
        public const string FNAME_CITY = "BillCity";
        public const string FNAME_Country = "BillCountry";

        public const string FNAME_IBAN = "BillIban";
        public const string FNAME_IBAN1 = "BillIban1";
        public const string FNAME_IBAN2 = "BillIban2";
        public const string FNAME_IBAN3 = "BillIban3";
        public const string FNAME_IBAN4 = "BillIban4";
        public const string FNAME_IBAN5 = "BillIban5";
        public const string FNAME_ACCOUNT = "AccountNo";
        public const string FNAME_ACCOUNT1 = "AccountNo1";
        public const string FNAME_ACCOUNT2 = "AccountNo2";
        public const string FNAME_ACCOUNT3 = "AccountNo3";
        public const string FNAME_ACCOUNT4 = "AccountNo4";
        public const string FNAME_ACCOUNT5 = "AccountNo5";
        public const string FNAME_BANKCODE = "BankCode";
        public const string FNAME_BANKCODE1 = "BankCode1";
        public const string FNAME_BANKCODE2 = "BankCode2";
        public const string FNAME_BANKCODE3 = "BankCode3";
        public const string FNAME_BANKCODE4 = "BankCode4";
        public const string FNAME_BANKCODE5 = "BankCode5";

        public const string FNAME_PHONE = "BillPhoneNo";
        public const string FNAME_FAX = "BillFaxNo";
        public const string FNAME_EMAIL = "BilleMail";
        public const string FNAME_Website = "Website";

        public const string FNAME_TAXNR = "TaxNo";
        public const string FNAME_TAXNR1 = "TaxNo1";
        public const string FNAME_TAXNR2 = "TaxNo2";
        public const string FNAME_TAXNR3 = "TaxNo3";
        /// <summary>
        /// FNAME_VATID and FNAME_SalesTaxNo hold the same string, so both constants name the same
        /// field and IsSupplierField gives the same answer for either.
        /// </summary>
        public const string FNAME_VATID = "SalesTaxNo";

        public const string FNAME_SalesTaxNo = "SalesTaxNo";
        public const string FNAME_SalesTaxNo1 = "SalesTaxNo1";
        public const string FNAME_SalesTaxNo2 = "SalesTaxNo2";
        public const string FNAME_SalesTaxNo3 = "SalesTaxNo3";

        public const string SenderIbanFromDatabase = "SenderIbanFromDatabase";
        public const string SenderIbanFromDatabase1 = "SenderIbanFromDatabase1";
        public const string SenderIbanFromDatabase2 = "SenderIbanFromDatabase2";
        public const string SenderIbanFromDatabase3 = "SenderIbanFromDatabase3";
        public const string SenderIbanFromDatabase4 = "SenderIbanFromDatabase4";

        public const string SenderBankAccountFromDatabase = "SenderBankAccountFromDatabase";
        public const string SenderBankAccountFromDatabase1 = "SenderBankAccountFromDatabase1";
        public const string SenderBankAccountFromDatabase2 = "SenderBankAccountFromDatabase2";
        public const string SenderBankAccountFromDatabase3 = "SenderBankAccountFromDatabase3";
        public const string SenderBankAccountFromDatabase4 = "SenderBankAccountFromDatabase4";

        public const string SenderBankCodeFromDatabase = "SenderBankCodeFromDatabase";
        public const string SenderBankCodeFromDatabase1 = "SenderBankCodeFromDatabase1";
        public const string SenderBankCodeFromDatabase2 = "SenderBankCodeFromDatabase2";
        public const string SenderBankCodeFromDatabase3 = "SenderBankCodeFromDatabase3";
        public const string SenderBankCodeFromDatabase4 = "SenderBankCodeFromDatabase4";

        public const string SenderTaxIdFromDatabase = "SenderTaxIdFromDatabase";
        public const string SenderVatIdFromDatabase = "SenderVatIdFromDatabase";
        public const string SenderIbansFromDatabase = "SenderIbansFromDatabase";

        /// <summary>
        /// Compares with List.Contains, which uses ordinal, case-sensitive string equality:
        /// "BillCity" matches, but "billcity" does not.
        /// </summary>
        public static bool IsSupplierField(string fieldName)
        {
            return GetAllInternalNames().Contains(fieldName);
        }

        public static new List<string> GetAllInternalNames()
        {
            // The cache is filled only while it is empty, so if the base overload returns no
            // names, the lookup runs again on every call.
            if (_allInternalNames.Count == 0)
            {
                List<string> list = GetAllInternalNames(typeof (SupplierConstantFieldNames));
                _allInternalNames.AddRange(list);
            }

            // Returns the cached list itself rather than a copy, so anything a caller adds or
            // removes is seen by every later call and by IsSupplierField.
            return _allInternalNames;
        }

        /// <summary>
        /// Static readonly fixes only the reference, not the contents; the list starts empty and is
        /// filled by GetAllInternalNames.
        /// </summary>
        private static readonly List<string> _allInternalNames = new List<string>();
    }
}
