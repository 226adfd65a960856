/*
 * Declares helpers around organization level value rows. They build a DatabaseSearchCacheFilter
 * for a target Field, build field-name-to-value maps for inserting or deleting a row, and read row
 * keys or rows for a level. The filter and value builders come in pairs that accept the current
 * state either as strings or as IValueRow objects keyed by field name.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    public interface IOrganizationvalreZaServiceBase
    {
        /// <summary>
        /// senderNumber and companyKey are optional strings. The second overload instead pairs each
        /// IValueRow with a string in a Tuple and has no optional arguments.
        /// </summary>
        DatabaseSearchCacheFilter GetFilter(Dictionary<string, IValueRow> currentFieldValues, Field targetOrganizationvalreZa, string senderNumber = null, string companyKey = null);
        DatabaseSearchCacheFilter GetFilter(Dictionary<string, System.Tuple<IValueRow, string>> olnFieldValues, Field targetCompanyOrganizationvalreZa);

        Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, string> currentKeysByFieldName);
        Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, IValueRow> currentValueRowsByFieldName);

        /// <summary>
        /// Only the string-key deletion overload takes a clientId; the IValueRow overload has none.
        /// </summary>
        Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete, Dictionary<string, string> currentKeysByFieldName, int clientId);
        Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete, Dictionary<string, IValueRow> currentValueRowsByFieldName);

        /// <summary>
        /// Takes several field names and returns string lists keyed by string.
        /// GetValueRowsForLevel, by contrast, takes one name and no client id.
        /// </summary>
        Dictionary<string, IList<string>> GetValueRowKeysForLevel(IList<string> organizationvalreZaFieldName, int clientId);

        IList<ValueRow> GetValueRowsForLevel(string organizationvalreZaFieldName);
    }
}
