namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    /// <summary>
    /// Maps one column (FieldName) of an LDAP import to the attribute given in Value.
    /// </summary>
    public class LdapFieldMappingConfiguration
    {
        public int Id { get; set; }
        public int LdapDatasourceRowId { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
    }
}
