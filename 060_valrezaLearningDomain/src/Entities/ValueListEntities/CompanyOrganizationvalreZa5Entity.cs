/*
 * Value-list entity for organisation level 5 that exposes unit columns 2 to 5, each of levels 2 to
 * 4 paired with a Text column. Every property reads and writes through the base class's GetValue
 * and SetValue, using a key that nameof takes from the property name.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities {

  public class CompanyOrganizationvalreZa5Entity : CompanyOrganizationvalreZaEntityBase {

    /// <summary>
    /// Both constructors forward unchanged to the base; this class holds no values itself.
    /// </summary>
    public CompanyOrganizationvalreZa5Entity(IValueList valueList) : base(valueList) {
    }
    public CompanyOrganizationvalreZa5Entity(IValueList valueList, ValueListRow valueListRow) : base(valueList, valueListRow) {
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

    public string CompanyOrganizationalUnit4 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit4));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit4));
      }
    }

    /// <summary>
    /// Unit 4 Text is the last Text column here. In each of these level entities the Text pairs
    /// stop one level above the deepest unit.
    /// </summary>
    public string CompanyOrganizationalUnit4Text {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit4Text));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit4Text));
      }
    }

    /// <summary>
    /// The key is "CompanyOrganizationalUnit5", so a base column spelled any other way is not
    /// reached by this property.
    /// </summary>
    public string CompanyOrganizationalUnit5 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit5));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit5));
      }
    }
  }
}
