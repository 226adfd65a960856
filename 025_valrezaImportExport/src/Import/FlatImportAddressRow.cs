/*
 * Holds one row of a flat address import as plain string properties, trims Nummer when it is
 * assigned, and builds a one-line address text from the name and location fields. The extension
 * methods let callers ask whether a row carries any non-blank accounting, contact-person or bank
 * values. Each of them returns true when at least one field in its group is not null, empty or
 * whitespace.
 */
using System;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Contains the data that is imported by the flat files for address import operations
    /// </summary>
    public class FlatImportAddressRow
    {
		private string _nummer;
		/// <summary>
		/// Trims surrounding whitespace on assignment and keeps null as null; all other properties
		/// store their values exactly as given.
		/// </summary>
		public string Nummer
        {
            get 
			{
				return _nummer;
			}
            set 
			{ 
				_nummer=value?.Trim();
			}
        }
        public string Nummer2 { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string Straße { get; set; }
        public string PLZ { get; set; }
        public string Ort { get; set; }
        public string Land { get; set; }
        public string Telefon { get; set; }
        public string Fax { get; set; }
        public string UmsatzsteuerId { get; set; }
        public string Steuernummer { get; set; }
        /// <summary>
        /// The IBAN, Bankleitzahl and Kontonummer slots 1 to 5 are the fields HasBankdataValues
        /// inspects.
        /// </summary>
        public string IBAN { get; set; }
        public string IBAN2 { get; set; }
        public string IBAN3 { get; set; }
        public string IBAN4 { get; set; }
        public string IBAN5 { get; set; }
        public string Bankleitzahl { get; set; }
        public string Bankleitzahl2 { get; set; }
        public string Bankleitzahl3 { get; set; }
        public string Bankleitzahl4 { get; set; }
        public string Bankleitzahl5 { get; set; }
        public string Kontonummer { get; set; }
        public string Kontonummer2 { get; set; }
        public string Kontonummer3 { get; set; }
        public string Kontonummer4 { get; set; }
        public string Kontonummer5 { get; set; }
        public string CompanyOrganizationvalreZa2 { get; set; }
        public string CompanyOrganizationvalreZa3 { get; set; }
        public string CompanyOrganizationvalreZa4 { get; set; }
        public string CompanyOrganizationvalreZa5 { get; set; }
        public string CompanyOrganizationvalreZa6 { get; set; }
        public string CompanyOrganizationvalreZa7 { get; set; }
        public string Email { get; set; }
        public string ExportWert { get; set; }

        /// <summary>
        /// Additional properties for client ids
        /// </summary>
        public string TaxCode { get; set; }
        /// <summary>
        /// TaxCode through SubDoctype are the fields HasAdditionalValues inspects.
        /// </summary>
        public string PostingAccount { get; set; }
        public string CostCentre1 { get; set; }
        public string CostCentre2 { get; set; }
        public string CostObject { get; set; }
        public string Project { get; set; }
        public string AccountingAttribute1 { get; set; }
        public string AccountingAttribute2 { get; set; }
        public string AccountingAttribute3 { get; set; }
        public string PaymentCondition { get; set; }
        public string PaymentType { get; set; }
        public string SubDoctype { get; set; }

        /// <summary>
        /// These five contact-person slots are the fields HasAssignedUserValues inspects.
        /// </summary>
        public string Ansprechpartner1 { get; set; }
        public string Ansprechpartner2 { get; set; }
        public string Ansprechpartner3 { get; set; }
        public string Ansprechpartner4 { get; set; }
        public string Ansprechpartner5 { get; set; }

        /// <summary>
        /// Null parts join as empty strings, so Name "A", no street and PLZ "12345" first give "A
        /// 12345" with a doubled space; the result then passes through
        /// ReplaceDoubleSpaceWithSingleSpaceCharacters and Trim.
        /// </summary>
        public string AddressText
        {
            get
            {
                var text =
                    (Name + @" " + Straße + @" " + PLZ + @" " + Ort + @" " + Land).ReplaceDoubleSpaceWithSingleSpaceCharacters().Trim();
                return text;
            }

        }

        /// <summary>
        /// Shows only Nummer and Name, enough to identify a row in log output.
        /// </summary>
        public override string ToString()
        {
            return $@"Nummer: {Nummer}, Name: {Name}";
        }
    }

    public static class FlatImportAddressRowExtension
    {
        /// <summary>
        /// True when any of the eleven accounting fields or SubDoctype is not blank; SubDoctype
        /// sits outside the negated group but has the same effect, so a row with only SubDoctype
        /// "X" also returns true.
        /// </summary>
        public static bool HasAdditionalValues(this FlatImportAddressRow addressToImport)
        {
            var result =
                !(string.IsNullOrWhiteSpace(addressToImport.PostingAccount)
                  && string.IsNullOrWhiteSpace(addressToImport.PaymentCondition)
                  && string.IsNullOrWhiteSpace(addressToImport.PaymentType)
                  && string.IsNullOrWhiteSpace(addressToImport.TaxCode)
                  && string.IsNullOrWhiteSpace(addressToImport.CostCentre1)
                  && string.IsNullOrWhiteSpace(addressToImport.CostCentre2)
                  && string.IsNullOrWhiteSpace(addressToImport.CostObject)
                  && string.IsNullOrWhiteSpace(addressToImport.Project)
                  && string.IsNullOrWhiteSpace(addressToImport.AccountingAttribute1)
                  && string.IsNullOrWhiteSpace(addressToImport.AccountingAttribute2)
                  && string.IsNullOrWhiteSpace(addressToImport.AccountingAttribute3))
                || !string.IsNullOrWhiteSpace(addressToImport.SubDoctype);
            
            return result;
        }

        /// <summary>
        /// True when any of Ansprechpartner1 to Ansprechpartner5 is not blank; the fifth is tested
        /// outside the negation, which gives the same result as testing it inside.
        /// </summary>
        public static bool HasAssignedUserValues(this FlatImportAddressRow addressToImport)
        {
            var result = !(string.IsNullOrWhiteSpace(addressToImport.Ansprechpartner1)
                  && string.IsNullOrWhiteSpace(addressToImport.Ansprechpartner2)
                  && string.IsNullOrWhiteSpace(addressToImport.Ansprechpartner3)
                  && string.IsNullOrWhiteSpace(addressToImport.Ansprechpartner4))
                || !string.IsNullOrWhiteSpace(addressToImport.Ansprechpartner5);
            
            return result;
        }

        /// <summary>
        /// True when any IBAN, Kontonummer or Bankleitzahl slot is not blank; a row with only
        /// Bankleitzahl5 filled also returns true.
        /// </summary>
        public static bool HasBankdataValues(this FlatImportAddressRow addressToImport)
        {
            var result =
                !(string.IsNullOrWhiteSpace(addressToImport.IBAN)
                  && string.IsNullOrWhiteSpace(addressToImport.IBAN2)
                  && string.IsNullOrWhiteSpace(addressToImport.IBAN3)
                  && string.IsNullOrWhiteSpace(addressToImport.IBAN4)
                  && string.IsNullOrWhiteSpace(addressToImport.IBAN5)
                  && string.IsNullOrWhiteSpace(addressToImport.Kontonummer)
                  && string.IsNullOrWhiteSpace(addressToImport.Kontonummer2)
                  && string.IsNullOrWhiteSpace(addressToImport.Kontonummer3)
                  && string.IsNullOrWhiteSpace(addressToImport.Kontonummer4)
                  && string.IsNullOrWhiteSpace(addressToImport.Kontonummer5)
                  && string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl)
                  && string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl2)
                  && string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl3)
                  && string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl4))
                || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl5);

            return result;
        }
    }
}
