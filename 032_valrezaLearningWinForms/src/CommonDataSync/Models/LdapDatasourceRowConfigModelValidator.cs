/*
 * Copies a data-source row model into an LdapFieldMappingConfig and passes it to
 * LdapFieldMappingConfigValidator, so a grid row is judged by the same checks as a stored mapping
 * configuration; both out values come straight from that validator.
 */
using System.Linq;
using valreza.Learning.Domain.Validation.Ldap;
using valreza.Learning.Domain.ValueObjects.Ldap;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    /// <summary>
    /// Checks an LDAP import row by the rules of the field-mapping configuration it is imported as.
    /// </summary>
    public static class LdapDatasourceRowConfigModelValidator
    {
        public static void Validate(LdapDatasourceRowConfigModel model, out bool validationSuccessful, out string validationMessage)
        {
            // The row's ImportTable becomes the config's FieldName. Mappings are grouped by field
            // name so that a repeated name cannot make ToDictionary throw: the first entry wins
            // (two rows for cn with values a and b give cn → a), and a null value becomes an empty
            // string.
            var config = new LdapFieldMappingConfig
            {
                FieldName = model.ImportTable,
                IsActive = model.IsActive,
                BaseDn = model.BaseDn,
                LdapFilter = model.LdapFilter,
                SearchScope = model.SearchScope,
                FieldMapping = model.LdapFieldMappingConfigurationConfigModelList
                    .GroupBy(mapping => mapping.FieldName)
                    .ToDictionary(group => group.Key, group => group.First().Value ?? string.Empty),
            };
            LdapFieldMappingConfigValidator.Validate(config, out validationSuccessful, out validationMessage);
        }
    }
}
