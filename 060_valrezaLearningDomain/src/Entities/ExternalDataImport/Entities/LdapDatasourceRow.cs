using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;

namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    /// <summary>
    /// One search of an LDAP source: the entries below BaseDn that LdapFilter finds go into the
    /// table FieldName, their attributes mapped to columns by the field mappings.
    /// </summary>
    public class LdapDatasourceRow
    {
        public int Id { get; set; }
        public Guid ObjectId { get; set; }
        public int LdapDatasourceId { get; set; }
        public string FieldName { get; set; }
        public bool IsActive { get; set; }
        public string BaseDn { get; set; }
        public string LdapFilter { get; set; }
        public SearchScope SearchScope { get; set; }
        public IList<LdapFieldMappingConfiguration> LdapFieldMappingConfigurations { get; set; } = new List<LdapFieldMappingConfiguration>();
    }
}
