/*
 * Binds the shared organizational-level logic to the six receiver levels, which are numbered 2 to
 * 7 in field, value list and column names and 0 to 5 as indices. Each override is a fixed switch
 * table, and names or indices outside it map to -1 or an empty string.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    /// <summary>
    /// Providing logic for organizational levels in receiver domain
    /// </summary>
    public class ReceiverOrganizationvalreZaService: OrganizationvalreZaServiceBase, IReceiverOrganizationvalreZaService
    {
        /// <summary>
        /// The constructor takes the value list service first and hands both services to the base
        /// in the base's own parameter order.
        /// </summary>
        public ReceiverOrganizationvalreZaService(IValueListService valueListService, IFieldService fieldService): base(fieldService, valueListService) { }

        /// <summary>
        /// The index is the level number minus 2, so ReceiverOrganizationvalreZa4 is index 2. Any
        /// other name gives -1, which makes the base GetFilter skip its ancestor loop.
        /// </summary>
        protected override int GetLevelIndexByInternalFieldName(string internalName)
        {
            switch (internalName)
            {
                case "ReceiverOrganizationvalreZa2":
                    return 0;
                case "ReceiverOrganizationvalreZa3":
                    return 1;
                case "ReceiverOrganizationvalreZa4":
                    return 2;
                case "ReceiverOrganizationvalreZa5":
                    return 3;
                case "ReceiverOrganizationvalreZa6":
                    return 4;
                case "ReceiverOrganizationvalreZa7":
                    return 5;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Uses the same numbering for value list names, which are the field names plus the
        /// _ValueList suffix. The insertion and deletion logic places a row on its level through
        /// this mapping.
        /// </summary>
        protected override int GetLevelIndexByInternalValueListName(string internalName)
        {
            switch (internalName)
            {
                case "ReceiverOrganizationvalreZa2_ValueList":
                    return 0;
                case "ReceiverOrganizationvalreZa3_ValueList":
                    return 1;
                case "ReceiverOrganizationvalreZa4_ValueList":
                    return 2;
                case "ReceiverOrganizationvalreZa5_ValueList":
                    return 3;
                case "ReceiverOrganizationvalreZa6_ValueList":
                    return 4;
                case "ReceiverOrganizationvalreZa7_ValueList":
                    return 5;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The level's key column serves both as the parent reference in other levels' row data and
        /// as a filter column. Indices outside 0..5 give string.Empty, which the insertion parent
        /// loop skips.
        /// </summary>
        protected override string GetValueListKeyColumnNameByLevelIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "ReceiverOrganizationalUnit2";
                case 1:
                    return "ReceiverOrganizationalUnit3";
                case 2:
                    return "ReceiverOrganizationalUnit4";
                case 3:
                    return "ReceiverOrganizationalUnit5";
                case 4:
                    return "ReceiverOrganizationalUnit6";
                case 5:
                    return "ReceiverOrganizationalUnit7";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Inverse of GetLevelIndexByInternalFieldName, returning string.Empty outside 0..5.
        /// </summary>
        protected override string GetInternalFieldNameByLevelIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "ReceiverOrganizationvalreZa2";
                case 1:
                    return "ReceiverOrganizationvalreZa3";
                case 2:
                    return "ReceiverOrganizationvalreZa4";
                case 3:
                    return "ReceiverOrganizationvalreZa5";
                case 4:
                    return "ReceiverOrganizationvalreZa6";
                case 5:
                    return "ReceiverOrganizationvalreZa7";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Appends _ValueList to a known field name. Unknown names give string.Empty, which
        /// GetValueRowsForLevel passes on to the value list lookup.
        /// </summary>
        protected override string GetInternalValueListNameByInternalFieldName(string internalFieldname)
        {
            switch (internalFieldname)
            {
                case "ReceiverOrganizationvalreZa2":
                    return "ReceiverOrganizationvalreZa2_ValueList";
                case "ReceiverOrganizationvalreZa3":
                    return "ReceiverOrganizationvalreZa3_ValueList";
                case "ReceiverOrganizationvalreZa4":
                    return "ReceiverOrganizationvalreZa4_ValueList";
                case "ReceiverOrganizationvalreZa5":
                    return "ReceiverOrganizationvalreZa5_ValueList";
                case "ReceiverOrganizationvalreZa6":
                    return "ReceiverOrganizationvalreZa6_ValueList";
                case "ReceiverOrganizationvalreZa7":
                    return "ReceiverOrganizationvalreZa7_ValueList";
                default:
                    return string.Empty;
            }
        }
    }
}
