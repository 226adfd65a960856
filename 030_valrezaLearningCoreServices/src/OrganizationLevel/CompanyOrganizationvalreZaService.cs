using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;


namespace valreza.Learning.Core.Services.OrganizationLevel
{
    /// <summary>
    /// Maps company organizational levels 2 to 7 onto indexes 0 to 5, and maps each level to its
    /// field, its value list and its key column.
    /// </summary>
    public class CompanyOrganizationvalreZaService : OrganizationvalreZaServiceBase, ICompanyOrganizationvalreZaService
    {
        public CompanyOrganizationvalreZaService(IValueListService valueListService, IFieldService fieldService) : base(fieldService, valueListService)
        {
        }

        /// <summary>
        /// An unknown field name falls through to index 5, the same as level 7, so a misspelled
        /// name is never rejected here.
        /// </summary>
        protected override int GetLevelIndexByInternalFieldName(string internalName)
        {
            switch (internalName)
            {
                case "CompanyOrganizationvalreZa2":
                    return 0;
                case "CompanyOrganizationvalreZa3":
                    return 1;
                case "CompanyOrganizationvalreZa4":
                    return 2;
                case "CompanyOrganizationvalreZa5":
                    return 3;
                case "CompanyOrganizationvalreZa6":
                    return 4;
                case "CompanyOrganizationvalreZa7":
                    return 5;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// Unlike the field lookup, an unknown value list name yields -1, so callers must handle a
        /// negative index.
        /// </summary>
        protected override int GetLevelIndexByInternalValueListName(string internalName)
        {
            switch (internalName)
            {
                case "CompanyOrganizationvalreZa2_ValueList":
                    return 0;
                case "CompanyOrganizationvalreZa3_ValueList":
                    return 1;
                case "CompanyOrganizationvalreZa4_ValueList":
                    return 2;
                case "CompanyOrganizationvalreZa5_ValueList":
                    return 3;
                case "CompanyOrganizationvalreZa6_ValueList":
                    return 4;
                case "CompanyOrganizationvalreZa7_ValueList":
                    return 5;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Index 0 means level 2: the unit number is always the index plus two. Indexes outside 0
        /// to 5 give an empty string.
        /// </summary>
        protected override string GetValueListKeyColumnNameByLevelIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "CompanyOrganizationalUnit2";
                case 1:
                    return "CompanyOrganizationalUnit3";
                case 2:
                    return "CompanyOrganizationalUnit4";
                case 3:
                    return "CompanyOrganizationalUnit5";
                case 4:
                    return "CompanyOrganizationalUnit6";
                case 5:
                    return "CompanyOrganizationalUnit7";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// This is the inverse of GetLevelIndexByInternalFieldName for indexes 0 to 5; any other
        /// index gives an empty string.
        /// </summary>
        protected override string GetInternalFieldNameByLevelIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "CompanyOrganizationvalreZa2";
                case 1:
                    return "CompanyOrganizationvalreZa3";
                case 2:
                    return "CompanyOrganizationvalreZa4";
                case 3:
                    return "CompanyOrganizationvalreZa5";
                case 4:
                    return "CompanyOrganizationvalreZa6";
                case 5:
                    return "CompanyOrganizationvalreZa7";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The value list name is always the field name plus "_ValueList"; an unknown field gives
        /// an empty string.
        /// </summary>
        protected override string GetInternalValueListNameByInternalFieldName(string internalFieldname)
        {
            switch (internalFieldname)
            {
                case "CompanyOrganizationvalreZa2":
                    return "CompanyOrganizationvalreZa2_ValueList";
                case "CompanyOrganizationvalreZa3":
                    return "CompanyOrganizationvalreZa3_ValueList";
                case "CompanyOrganizationvalreZa4":
                    return "CompanyOrganizationvalreZa4_ValueList";
                case "CompanyOrganizationvalreZa5":
                    return "CompanyOrganizationvalreZa5_ValueList";
                case "CompanyOrganizationvalreZa6":
                    return "CompanyOrganizationvalreZa6_ValueList";
                case "CompanyOrganizationvalreZa7":
                    return "CompanyOrganizationvalreZa7_ValueList";
                default:
                    return string.Empty;
            }
        }
    }
}
