/*
 * Plain data row for a company organisational unit value list. It holds a name fixed at
 * construction, a row state, ids, address fields, unit columns 2 to 7 without Text companions,
 * synonym fields, and tax and banking fields. It has no logic, and every property except the name
 * can be set freely. Its namespace, ValueListRows, differs only by letter case from ValuelistRows,
 * so it can coexist with the class of the same name that carries Text columns and dynamic values.
 */
namespace valreza.Learning.Domain.Entities.ValueListRows {
  public class CompanyOrganizationalUnitValueRow {
    private readonly string _nameOfOrganizationvalreZa;
    /// <summary>
    /// Read-only, and only the constructor sets it, so it never changes after creation.
    /// </summary>
    public string NameOfOrganizationvalreZa => _nameOfOrganizationvalreZa;

    /// <summary>
    /// No initializer, so it starts at the enum's default value, unlike SimpleValueListDataRow,
    /// which starts at Neutral.
    /// </summary>
    public RowState RowState { get; set; }

    public int Id { get; set; }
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

    public string CompanyOrganizationalUnit2 { get; set; }
    public string CompanyOrganizationalUnit3 { get; set; }
    public string CompanyOrganizationalUnit4 { get; set; }
    public string CompanyOrganizationalUnit5 { get; set; }
    public string CompanyOrganizationalUnit6 { get; set; }
    public string CompanyOrganizationalUnit7 { get; set; }

    public string DescriptionSynonyms { get; set; }
    public string CompanySynonyms { get; set; }
    public string StreetSynonyms { get; set; }

    public string Number2 { get; set; }
    public string SalesTaxId { get; set; }
    public string TaxNumber { get; set; }

    public string Iban { get; set; }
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
    public CompanyOrganizationalUnitValueRow(string nameOfOrganizationvalreZa) {
      _nameOfOrganizationvalreZa = nameOfOrganizationvalreZa;
    }
  }
}
