using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.Ldap;

namespace valreza.Learning.Domain.Validation.Ldap
{
    /// <summary>
    /// Checks an LDAP field-mapping configuration before it is stored: an active configuration needs
    /// a base DN to search under and at least one field mapped to a directory attribute. An inactive
    /// one is not imported and always passes.
    /// </summary>
    public static class LdapFieldMappingConfigValidator
    {
        public static void Validate(LdapFieldMappingConfig config, out bool isValid, out string error)
        {
            var errors = new List<string>();
            if (config != null && config.IsActive)
            {
                if (string.IsNullOrWhiteSpace(config.BaseDn))
                    errors.Add("Basis-DN muss angegeben werden");
                if (config.FieldMapping == null || config.FieldMapping.Values.All(string.IsNullOrWhiteSpace))
                    errors.Add("Mindestens eine Spaltenzuordnung muss angegeben werden");
            }

            isValid = errors.Count == 0;
            error = string.Join(System.Environment.NewLine, errors);
        }
    }
}
