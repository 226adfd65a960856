/*
 * Value-list entity for organisation level 7, the deepest of these entities, exposing unit columns
 * 2 to 7 with a Text column for each of levels 2 to 6. Every property reads and writes through the
 * base class's GetValue and SetValue, keyed by the property name through nameof. A renamed
 * property therefore points at a different column.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities {

  public class CompanyOrganizationvalreZa7Entity : CompanyOrganizationvalreZaEntityBase {

    /// <summary>
    /// Both constructors forward their arguments unchanged to the base, which owns the stored
    /// values; this class only names the columns.
    /// </summary>
    public CompanyOrganizationvalreZa7Entity(IValueList valueList) : base(valueList) {
    }
    public CompanyOrganizationvalreZa7Entity(IValueList valueList, ValueListRow valueListRow) : base(valueList, valueListRow) {
    }

    /// <summary>
    /// The getter asks the base for a string under the key "CompanyOrganizationalUnit2", and the
    /// setter stores the given value under the same key.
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

    public string CompanyOrganizationalUnit6 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit6));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit6));
      }
    }

    /// <summary>
    /// Unit 6 Text is the last Text column; each earlier level from 2 has one too.
    /// </summary>
    public string CompanyOrganizationalUnit6Text {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit6Text));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit6Text));
      }
    }

    /// <summary>
    /// Unit 7 has no Text companion, so the highest level is held only as its code column.
    /// </summary>
    public string CompanyOrganizationalUnit7 {
      get {
        return GetValue<string>(nameof(CompanyOrganizationalUnit7));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit7));
      }
    }
  }
}
