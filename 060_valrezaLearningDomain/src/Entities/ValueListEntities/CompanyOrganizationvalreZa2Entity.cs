/*
 * Value-list entity for organisation level 2 that adds one string column on top of the shared
 * base, read and written through the base class's GetValue and SetValue.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities {

  public class CompanyOrganizationvalreZa2Entity : CompanyOrganizationvalreZaEntityBase {
    public CompanyOrganizationvalreZa2Entity(IValueList valueList) : base(valueList) {
    }
    public CompanyOrganizationvalreZa2Entity(IValueList valueList, ValueListRow valueListRow) : base(valueList, valueListRow) {
    }

    public string CompanyOrganizationalUnit2 {
      get {
        // nameof gives the key "CompanyOrganizationalUnit2", so renaming the property also changes
        // the column it reaches.
        return GetValue<string>(nameof(CompanyOrganizationalUnit2));
      }
      set {
        SetValue(value, nameof(CompanyOrganizationalUnit2));
      }
    }
  }
}
