/*
 * Value-list entity for organisation level 6 that exposes unit columns 2 to 6, with a Text column
 * for each of levels 2 to 5. Every property is a pass-through to the base class's GetValue and
 * SetValue, keyed by its own name through nameof, so property names and column keys must stay
 * identical.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities {

  public class CompanyOrganizationvalreZa6Entity : CompanyOrganizationvalreZaEntityBase {

    /// <summary>
    /// Both constructors hand their arguments unchanged to the base; no state is added here.
    /// </summary>
    public CompanyOrganizationvalreZa6Entity(IValueList valueList) : base(valueList) {
    }
    public CompanyOrganizationvalreZa6Entity(IValueList valueList, ValueListRow valueListRow) : base(valueList, valueListRow) {
    }

    /// <summary>
    /// Each property maps to its own key: this one to "CompanyOrganizationalUnit2", and the next to
    /// "CompanyOrganizationalUnit2Text".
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

    public string CompanyOrganizationalUnit4Text {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit4Text));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit4Text));
      }
    }

    /// <summary>
    /// Levels 2 through 5 each come as a code and Text pair, in ascending order.
    /// </summary>
    public string CompanyOrganizationalUnit5 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit5));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit5));
      }
    }

    public string CompanyOrganizationalUnit5Text {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit5Text));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit5Text));
      }
    }

    /// <summary>
    /// Unit 6 ends the chain with no Text companion, matching the other level entities.
    /// </summary>
    public string CompanyOrganizationalUnit6 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit6));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit6));
      }
    }
  }
}
