/*
 * Data row for a company organisational unit value list. It has fixed properties for ids, address,
 * unit columns 3 to 7 each with a Text column, synonyms, and tax and banking fields, plus a
 * DynamicValues dictionary for columns that no property covers. The name is fixed by the
 * constructor; everything else can be set freely.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.ValuelistRows
{
    /// <summary>
    /// Contains all data of a valuelist table row
    /// </summary>
    public class CompanyOrganizationalUnitValueRow
    {
        /// <summary>
        /// String description of the organizational level.
        /// </summary>
        private readonly string _nameOfOrganizationvalreZa;
        /// <summary>
        /// Get-only; the backing field is readonly and set only in the constructor.
        /// </summary>
        public string NameOfOrganizationvalreZa { get => _nameOfOrganizationvalreZa; }

        /// <summary>
        /// Indicates, if the row is added or is already existing
        /// </summary>
        public RowState RowState { get; set; }

        /// <summary>
        /// No initializer, so a new row has Id 0 until a caller assigns one.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Indicates that the row is a client 
        /// </summary>
        public int? ClientId { get; set; }


        public string Description { get; set; }
        public string Number { get; set; }
        public string Company { get; set; }
        public string Salutation { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string Street { get; set; }
        public string Zipcode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Unit columns start at level 3 here and each level has a Text companion, unlike the
        /// ValueListRows variant, which holds levels 2 to 7 without Text.
        /// </summary>
        public string CompanyOrganizationalUnit3 { get; set; }
        public string CompanyOrganizationalUnit3Text { get; set; }
        public string CompanyOrganizationalUnit4 { get; set; }
        public string CompanyOrganizationalUnit4Text { get; set; }
        public string CompanyOrganizationalUnit5 { get; set; }
        public string CompanyOrganizationalUnit5Text { get; set; }
        public string CompanyOrganizationalUnit6 { get; set; }
        public string CompanyOrganizationalUnit6Text { get; set; }
        public string CompanyOrganizationalUnit7 { get; set; }
        public string CompanyOrganizationalUnit7Text { get; set; }
        public string DescriptionSynonyms { get; set; }
        public string CompanySynonyms { get; set; }
        public string StreetSynonyms { get; set; }
        public string Number2 { get; set; }
        public string SalesTaxId { get; set; }
        public string TaxNumber { get; set; }
        public string Iban { get; set; }
        /// <summary>
        /// Numbered bank properties here have no space in their names, whereas the level 3 entity
        /// uses keys such as "Iban 2", so copying between the two cannot match these fields by name
        /// alone.
        /// </summary>
        public string Iban2 { get; set; }
        public string Iban3 { get; set; }
        public string Iban4 { get; set; }
        public string Iban5 { get; set; }
        public string AccountNumber { get; set; }
        public string AccountNumber2 { get; set; }
        public string AccountNumber3 { get; set; }
        public string AccountNumber4 { get; set; }
        public string AccountNumber5 { get; set; }
        public string BankCode { get; set; }
        public string BankCode2 { get; set; }
        public string BankCode3 { get; set; }
        public string BankCode4 { get; set; }
        public string BankCode5 { get; set; }

        /// <summary>
        /// Container for all dynamic columns (field names) along with their corresponding values
        /// </summary>
        public IDictionary<string, object> DynamicValues = new Dictionary<string, object>();
        /// <summary>
        /// DynamicValues is filled by its field initializer before this body runs, so a new row
        /// starts with an empty dictionary. Because it is a public field, a caller can still
        /// replace it or set it to null.
        /// </summary>
        public CompanyOrganizationalUnitValueRow(string nameOfOrganizationvalreZa)
        {
            _nameOfOrganizationvalreZa = nameOfOrganizationvalreZa;
        }
    }
}
