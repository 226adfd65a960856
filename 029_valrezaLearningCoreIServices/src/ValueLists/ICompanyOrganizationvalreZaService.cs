using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.ValuelistRows;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System;

namespace valreza.Learning.Core.IServices.ValueLists
{
    public interface ICompanyOrganizationvalreZaService : valreza.Learning.Core.IServices.OrganizationLevel.IOrganizationvalreZaServiceBase
    {
        /// <summary>
        /// Gets a <see cref="DatabaseSearchCacheFilter"/> to match <see cref="CompanyOrganizationalUnitValueRow"/> if the given <paramref name="targetCompanyOrganizationvalreZa"/>
        /// is a recognition field that contains search results of a <see cref="CompanyOrganizationalUnit"/>.
        /// The filter will only contain fields of a higher organizational level than the <paramref name="targetCompanyOrganizationvalreZa"/>.
        /// Example: if the targetCompanyOrganizationvalreZa is Org3, the filter will include Org1, Org2, company name, country and zip code*.
        /// * As long as those fields are part of the profile.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="currentFieldValues"></param>
        /// <param name="targetCompanyOrganizationvalreZa"></param>
        /// <returns></returns>
        DatabaseSearchCacheFilter GetFilter(Profile profile, Dictionary<string, Tuple<IValueRow, string>> currentFieldValues, Field targetCompanyOrganizationvalreZa);
        /// <summary>
        /// Gets a <see cref="Dictionary{TKey, TValue}" /> of <see cref="string" />s that indicate which fields should be set with what values
        /// when inserting a new <see cref="CompanyOrganizationalUnitValueRow"/>. This method includes the action to set the original company name.
        /// The keys contain the InternalName of the fields, the values are to indicate what value to set in which field.
        /// </summary>
        /// <param name="valueRowToInsert"></param>
        /// <param name="currentKeysByFieldName"></param>
        /// <returns></returns>
        Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, string> currentKeysByFieldName);

        /// <summary>
        /// Gets a <see cref="Dictionary{TKey, TValue}" /> of <see cref="string" />s that indicate which fields should be set with what values
        /// when inserting a new <see cref="CompanyOrganizationalUnitValueRow"/> with given <paramref name="valueRowToInsert"/> at its level. This method includes the action to set the original company name.
        /// The keys contain the InternalName of the fields, the values are to indicate what value to set in which field.
        /// </summary>
        /// <param name="valueRowToInsert"></param>
        /// <param name="currentValueRowsByFieldName"></param>
        /// <returns></returns>
        Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, IValueRow> currentValueRowsByFieldName);

        /// <summary>
        /// Gets a <see cref="Dictionary{TKey, TValue}" /> of <see cref="string" />s that indicate which fields should be set with what values
        /// when a <see cref="CompanyOrganizationalUnit"/> is deleted from the valuelists.
        /// The keys contain the InternalName of the fields, the values are to indicate what value to set in which field.
        /// Only relevant fields for OU are set, e.g. if OU4 is to be cleared, OU3 is left unmodified.
        /// </summary>
        /// <param name="internalFieldNameToDelete">The internal name of the CompanyOrganizationalUnit. This is used to determine all levels to clear out.</param>
        /// <param name="currentKeysByFieldName"></param>
        /// <returns></returns>
        Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete, Dictionary<string, string> currentKeysByFieldName);

        /// <summary>
        /// Gets a <see cref="Dictionary{TKey, TValue}" /> of <see cref="string" />s that indicate which fields should be set with what values
        /// when a <see cref="CompanyOrganizationalUnit"/> is deleted from the valuelists.
        /// The values set contain the InternalName of the fields, the values are to indicate what value to set in which field.
        /// Only relevant fields for OU are set, e.g. if OU4 is to be cleared, OU3 is left unmodified.
        /// The values in the return dictionary are used to delete a <see cref="ValueRow"/>.
        /// </summary>
        /// <param name="internalFieldNameToDelete">The internal name of the CompanyOrganizationalUnit. This is used to determine all levels to clear out.</param>
        /// <param name="currentValueRowsByFieldName"></param>
        /// <returns></returns>
        Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete, Dictionary<string, IValueRow> currentValueRowsByFieldName);

        /// <summary>
        /// Returns all <see cref="CompanyOrganizationalUnitValueRow"/>s filtered by the <paramref name="internalFieldName"/>.
        /// If <paramref name="internalFieldName"/> is null, all rows without any company name filter are returned.
        /// </summary>
        /// <param name="internalFieldName"></param>
        /// <returns></returns>
        IEnumerable<CompanyOrganizationalUnitValueRow> GetAllCompanyOrganizationalUnitRows(string internalFieldName);

        /// <summary>
        /// Updates a given CompanyOrganizationalUnitValueRow with updated values.
        /// </summary>
        /// <param name="valueRow"></param>
        /// <param name="internalFieldName"></param>
        void Update(CompanyOrganizationalUnitValueRow valueRow, string internalFieldName);
    }
}
