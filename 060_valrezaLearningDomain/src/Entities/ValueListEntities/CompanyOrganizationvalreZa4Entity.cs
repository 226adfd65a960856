/*
 * Value-list entity for organisation level 4 that exposes unit columns 2 to 4, with a Text column
 * for levels 2 and 3. Each property reads and writes through the base class's GetValue and
 * SetValue under a key equal to its own name.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities {

  public class CompanyOrganizationvalreZa4Entity : CompanyOrganizationvalreZaEntityBase {

    /// <summary>
    /// Both constructors forward their arguments unchanged to the base, which holds the values.
    /// </summary>
    public CompanyOrganizationvalreZa4Entity(IValueList valueList) : base(valueList) {
    }

    public CompanyOrganizationvalreZa4Entity(IValueList valueList, ValueListRow valueListRow) : base(valueList, valueListRow) {
    }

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

    public string CompanyOrganizationalUnit3 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit3));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit3));
      }
    }

    public string CompanyOrganizationalUnit3Text {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit3Text));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit3Text));
      }
    }

    /// <summary>
    /// The deepest level, unit 4, has no Text column here; only the levels above it carry one.
    /// </summary>
    public string CompanyOrganizationalUnit4 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit4));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit4));
      }
    }
  }
}
