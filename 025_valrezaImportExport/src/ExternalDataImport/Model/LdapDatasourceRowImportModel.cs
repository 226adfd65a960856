/*
 * LDAP import row that adds a field mapping configuration to the common row data.
 */
using valreza.Learning.Domain.ValueObjects.Ldap;

namespace valreza.ImportExport.ExternalDataImport.Model
{
    public class LdapDatasourceRowImportModel : BaseDatasourceRowImportModel
    {
        public LdapFieldMappingConfig LdapFieldMappingConfig { get; set; }
    }
    }
