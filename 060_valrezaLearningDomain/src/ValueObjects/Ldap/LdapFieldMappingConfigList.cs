/*
 * A named list type holding several LDAP field mapping configurations.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Ldap
{
    public class LdapFieldMappingConfigList : List<LdapFieldMappingConfig>
    {
    }
}
