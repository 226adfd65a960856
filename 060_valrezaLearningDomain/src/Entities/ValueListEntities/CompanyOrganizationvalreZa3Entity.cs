/*
 * Value-list entity for organisation level 3 that exposes the unit 2 and unit 3 columns plus tax
 * and banking columns. Each property is a thin wrapper that reads and writes through the base
 * class's GetValue and SetValue, using a column key string. Most keys come from nameof and so
 * equal the property name. The numbered bank columns instead use literal keys with a space before
 * the digit.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities {

  public class CompanyOrganizationvalreZa3Entity : CompanyOrganizationvalreZaEntityBase {

    /// <summary>
    /// Both constructors pass their arguments unchanged to the base and this class adds no state of
    /// its own, so every value lives wherever the base keeps it.
    /// </summary>
    public CompanyOrganizationvalreZa3Entity(IValueList valueList) : base(valueList) {
    }

    public CompanyOrganizationvalreZa3Entity(IValueList valueList, ValueListRow valueListRow) : base(valueList, valueListRow) {
    }

    /// <summary>
    /// nameof yields the key "CompanyOrganizationalUnit2", so renaming the property also renames
    /// the column it reads and writes.
    /// </summary>
    public string CompanyOrganizationalUnit2 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit2));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit2));
      }
    }

    public string CompanyOrganizationalUnit2Text {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit2Text));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit2Text));
      }
    }

    /// <summary>
    /// Unit 3 is the deepest level here and, unlike unit 2, has no matching Text column in this
    /// class.
    /// </summary>
    public string CompanyOrganizationalUnit3 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit3));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit3));
      }
    }

    public string Number2 {
      get {
        return GetValue<string>(nameof(Number2));
      }
      set {
        SetValue(value, nameof(Number2));
      }
    }

    public string SalesTaxId {
      get {
        return GetValue<string>(nameof(SalesTaxId));
      }
      set {
        SetValue(value, nameof(SalesTaxId));
      }
    }

    public string TaxNumber {
      get {
        return GetValue<string>(nameof(TaxNumber));
      }
      set {
        SetValue(value, nameof(TaxNumber));
      }
    }

    /// <summary>
    /// The first IBAN uses nameof and so the key "Iban" with no number; the four after it are keyed
    /// by hand.
    /// </summary>
    public string Iban {
      get {
        return GetValue<string>(nameof(Iban));
      }
      set {
        SetValue(value, nameof(Iban));
      }
    }

    /// <summary>
    /// The key is "Iban 2" with a space, not "Iban2", so switching it to nameof would read and
    /// write a different column, and renaming the property leaves the key unchanged. The same holds
    /// for every numbered IBAN, account number and bank code property below.
    /// </summary>
    public string Iban2 {
      get {
        return GetValue<string>("Iban 2");
      }
      set {
        SetValue(value, "Iban 2");
      }
    }

    public string Iban3 {
      get {
        return GetValue<string>("Iban 3");
      }
      set {
        SetValue(value, "Iban 3");
      }
    }

    public string Iban4 {
      get {
        return GetValue<string>("Iban 4");
      }
      set {
        SetValue(value, "Iban 4");
      }
    }

    public string Iban5 {
      get {
        return GetValue<string>("Iban 5");
      }
      set {
        SetValue(value, "Iban 5");
      }
    }

    public string AccountNumber {
      get {
        return GetValue<string>(nameof(AccountNumber));
      }
      set {
        SetValue(value, nameof(AccountNumber));
      }
    }

    public string AccountNumber2 {
      get {
        return GetValue<string>("AccountNumber 2");
      }
      set {
        SetValue(value, "AccountNumber 2");
      }
    }

    public string AccountNumber3 {
      get {
        return GetValue<string>("AccountNumber 3");
      }
      set {
        SetValue(value, "AccountNumber 3");
      }
    }

    public string AccountNumber4 {
      get {
        return GetValue<string>("AccountNumber 4");
      }
      set {
        SetValue(value, "AccountNumber 4");
      }
    }

    public string AccountNumber5 {
      get {
        return GetValue<string>("AccountNumber 5");
      }
      set {
        SetValue(value, "AccountNumber 5");
      }
    }

    public string BankCode {
      get {
        return GetValue<string>(nameof(BankCode));
      }
      set {
        SetValue(value, nameof(BankCode));
      }
    }

    public string BankCode2 {
      get {
        return GetValue<string>("BankCode 2");
      }
      set {
        SetValue(value, "BankCode 2");
      }
    }

    public string BankCode3 {
      get {
        return GetValue<string>("BankCode 3");
      }
      set {
        SetValue(value, "BankCode 3");
      }
    }

    public string BankCode4 {
      get {
        return GetValue<string>("BankCode 4");
      }
      set {
        SetValue(value, "BankCode 4");
      }
    }

    public string BankCode5 {
      get {
        return GetValue<string>("BankCode 5");
      }
      set {
        SetValue(value, "BankCode 5");
      }
    }
  }
}
