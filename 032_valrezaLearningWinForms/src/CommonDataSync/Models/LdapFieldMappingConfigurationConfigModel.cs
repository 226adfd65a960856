using System;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    /// <summary>
    /// The directory attribute (Value) that fills one field (FieldName) of an LDAP import row.
    /// </summary>
    public class LdapFieldMappingConfigurationConfigModel : ICloneable
    {
        public int Id { get; set; }
        public int LdapDatasourceRowId { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
