/*
 * Flat record of a company or person with up to five bank details and organizational unit values
 * at levels 2 to 7. The IValueRow constructor fills every field from named row columns, turning
 * missing values into empty strings. OrganizationvalreZa and Key then scan the unit values from
 * level 7 down and report the deepest level that is set, and its value. A unit counts as set only
 * when it is not blank and not "0". An instance made with the parameterless constructor leaves
 * every field null, which these scans treat as blank.
 */
using System;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.Addresses
{
    public class OrganizationalUnit
    {
        /// <summary>
        /// Kept as passed to the constructor; null when the parameterless constructor was used.
        /// </summary>
        public IValueRow ValueRow;

        public string Number;

        public string Company;

        public string CompanySynonyms;

        public string Salutation;

        public string Title;

        public string FirstName;

        public string Surname;

        public string Street;

        public string StreetSynonyms;

        public string City;

        public string Zipcode;

        public string VatId;

        public string TaxNo;

        public string Iban;

        public string AccountNumber;

        public string BankCode;

        public string Iban2;

        public string AccountNumber2;

        public string BankCode2;

        public string Iban3;

        public string AccountNumber3;

        public string BankCode3;

        public string Iban4;

        public string AccountNumber4;

        public string BankCode4;

        public string Iban5;

        public string AccountNumber5;

        public string BankCode5;

        /// <summary>
        /// There is no level 1 field; the levels run 2 to 7, and each level has a matching Text
        /// field filled from its own column.
        /// </summary>
        public string OrganizationalUnit2;

        public string OrganizationalUnit3;

        public string OrganizationalUnit4;

        public string OrganizationalUnit5;

        public string OrganizationalUnit6;

        public string OrganizationalUnit7;

        public string OrganizationalUnit2Text;

        public string OrganizationalUnit3Text;

        public string OrganizationalUnit4Text;

        public string OrganizationalUnit5Text;

        public string OrganizationalUnit6Text;

        public string OrganizationalUnit7Text;

        /// <summary>
        /// Checks levels 7, 6, 5, 4, 3, 2 in that order and returns the first whose value is not
        /// blank and not "0", or -1 when none qualify. For example, with OrganizationalUnit2 "12",
        /// OrganizationalUnit3 "0" and OrganizationalUnit4 empty, levels 7 to 3 fail and the result
        /// is 2. A value of "00" or " 0 " is not equal to "0", so it counts as set.
        /// </summary>
        public int OrganizationvalreZa
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(OrganizationalUnit7) && OrganizationalUnit7 != "0")
                {
                    return 7;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit6) && OrganizationalUnit6 != "0")
                {
                    return 6;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit5) && OrganizationalUnit5 != "0")
                {
                    return 5;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit4) && OrganizationalUnit4 != "0")
                {
                    return 4;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit3) && OrganizationalUnit3 != "0")
                {
                    return 3;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit2) && OrganizationalUnit2 != "0")
                {
                    return 2;
                }

                return -1;
            }
        }
        /// <summary>
        /// Uses the same search order as OrganizationvalreZa, so Key is the value at the reported
        /// level. It is empty exactly when the level is -1.
        /// </summary>
        public string Key
        {
            get
            {
                // Keep this chain in step with OrganizationvalreZa; changing one without the other
                // breaks that pairing.
                if (!string.IsNullOrWhiteSpace(OrganizationalUnit7) && OrganizationalUnit7 != "0")
                {
                    return OrganizationalUnit7;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit6) && OrganizationalUnit6 != "0")
                {
                    return OrganizationalUnit6;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit5) && OrganizationalUnit5 != "0")
                {
                    return OrganizationalUnit5;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit4) && OrganizationalUnit4 != "0")
                {
                    return OrganizationalUnit4;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit3) && OrganizationalUnit3 != "0")
                {
                    return OrganizationalUnit3;
                }
                else if (!string.IsNullOrWhiteSpace(OrganizationalUnit2) && OrganizationalUnit2 != "0")
                {
                    return OrganizationalUnit2;
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// Leaves every field null, including ValueRow.
        /// </summary>
        public OrganizationalUnit()
        {
        }
        /// <summary>
        /// A null row throws immediately. Every other field is a TryGetRowData lookup, with null
        /// turned into "". Some field names differ from their columns: VatId reads "SalesTaxId" and
        /// TaxNo reads "TaxNumber".
        /// </summary>
        public OrganizationalUnit(IValueRow valueRow)
        {
            ValueRow = valueRow ?? throw new ArgumentNullException("IValueRow valueRow is null");
            Number = ValueRow.TryGetRowData<string>("Number") ?? "";
            Company = ValueRow.TryGetRowData<string>("Company") ?? "";
            CompanySynonyms = ValueRow.TryGetRowData<string>("CompanySynonyms") ?? "";
            Salutation = ValueRow.TryGetRowData<string>("Salutation") ?? "";
            Title = ValueRow.TryGetRowData<string>("Title") ?? "";
            FirstName = ValueRow.TryGetRowData<string>("FirstName") ?? "";
            Surname = ValueRow.TryGetRowData<string>("Surname") ?? "";
            Street = ValueRow.TryGetRowData<string>("Street") ?? "";
            StreetSynonyms = ValueRow.TryGetRowData<string>("StreetSynonyms") ?? "";
            City = ValueRow.TryGetRowData<string>("City") ?? "";
            Zipcode = ValueRow.TryGetRowData<string>("Zipcode") ?? "";
            VatId = ValueRow.TryGetRowData<string>("SalesTaxId") ?? "";
            TaxNo = ValueRow.TryGetRowData<string>("TaxNumber") ?? "";
            Iban = ValueRow.TryGetRowData<string>("Iban") ?? "";
            AccountNumber = ValueRow.TryGetRowData<string>("AccountNumber") ?? "";
            BankCode = ValueRow.TryGetRowData<string>("BankCode") ?? "";
            Iban2 = ValueRow.TryGetRowData<string>("Iban2") ?? "";
            AccountNumber2 = ValueRow.TryGetRowData<string>("AccountNumber2") ?? "";
            BankCode2 = ValueRow.TryGetRowData<string>("BankCode2") ?? "";
            Iban3 = ValueRow.TryGetRowData<string>("Iban3") ?? "";
            AccountNumber3 = ValueRow.TryGetRowData<string>("AccountNumber3") ?? "";
            BankCode3 = ValueRow.TryGetRowData<string>("BankCode3") ?? "";
            Iban4 = ValueRow.TryGetRowData<string>("Iban4") ?? "";
            AccountNumber4 = ValueRow.TryGetRowData<string>("AccountNumber4") ?? "";
            BankCode4 = ValueRow.TryGetRowData<string>("BankCode4") ?? "";
            Iban5 = ValueRow.TryGetRowData<string>("Iban5") ?? "";
            AccountNumber5 = ValueRow.TryGetRowData<string>("AccountNumber5") ?? "";
            BankCode5 = ValueRow.TryGetRowData<string>("BankCode5") ?? "";
            // A unit level takes the Receiver column when it yields a value and falls back to the
            // Company column only when it yields null. A Receiver value of "" is therefore kept
            // even if the Company column holds something.
            OrganizationalUnit2 = ValueRow.TryGetRowData<string>("ReceiverOrganizationalUnit2") ?? ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit2") ?? "";
            OrganizationalUnit3 = ValueRow.TryGetRowData<string>("ReceiverOrganizationalUnit3") ?? ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit3") ?? "";
            OrganizationalUnit4 = ValueRow.TryGetRowData<string>("ReceiverOrganizationalUnit4") ?? ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit4") ?? "";
            OrganizationalUnit5 = ValueRow.TryGetRowData<string>("ReceiverOrganizationalUnit5") ?? ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit5") ?? "";
            OrganizationalUnit6 = ValueRow.TryGetRowData<string>("ReceiverOrganizationalUnit6") ?? ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit6") ?? "";
            OrganizationalUnit7 = ValueRow.TryGetRowData<string>("ReceiverOrganizationalUnit7") ?? ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit7") ?? "";

            // The Text fields come only from Company columns, so the Text at a level need not
            // belong to the same source as the unit value at that level.
            OrganizationalUnit2Text = ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit2Text") ?? "";
            OrganizationalUnit3Text = ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit3Text") ?? "";
            OrganizationalUnit4Text = ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit4Text") ?? "";
            OrganizationalUnit5Text = ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit5Text") ?? "";
            OrganizationalUnit6Text = ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit6Text") ?? "";
            OrganizationalUnit7Text = ValueRow.TryGetRowData<string>("CompanyOrganizationalUnit7Text") ?? "";
        }
    }
}
