/*
 * Holds one LDAP lookup configuration for a named field: whether it is active, the base DN, filter
 * and scope of the search, and a map from field names to LDAP attributes. The class is
 * serializable and can be copied through Clone. A new instance is inactive, with empty strings, an
 * empty map and Base scope, which searches only the base entry itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.ValueObjects.Ldap
{
    [Serializable]
    public class LdapFieldMappingConfig : ICloneable
    {
        private string _fieldName = String.Empty;
        private bool _isActive = false;
        private string _baseDn = String.Empty;
        private string _ldapFilter = String.Empty;
        private Dictionary<string,string> _fieldMapping = new Dictionary<string,string>();
        private SearchScope _searchScope = SearchScope.Base;

        public string FieldName { get => _fieldName; set => _fieldName = value; }

        public bool IsActive { get => _isActive; set => _isActive = value; }

        public string BaseDn
        {
            get
            {
                return _baseDn;
            }

            set
            {
                _baseDn = value;
            }
        }

        public string LdapFilter { get => _ldapFilter; set => _ldapFilter = value; }

        /// <summary>
        /// Maps from fieldname -> ldap attribute.
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, string> FieldMapping { get => _fieldMapping; set => _fieldMapping = value; }

        public SearchScope SearchScope
        {
            get
            {
                return _searchScope;
            }

            set
            {
                _searchScope = value;
            }
        }

        /// <summary>
        /// Copies each setting into a new instance; the field map goes through the Clone extension
        /// rather than being assigned directly, while strings and scope are assigned as they are.
        /// </summary>
        public object Clone()
        {
            LdapFieldMappingConfig result = new LdapFieldMappingConfig
            {
                FieldName = _fieldName,
                IsActive = _isActive,
                BaseDn = _baseDn,
                LdapFilter = _ldapFilter,
                FieldMapping = _fieldMapping.Clone(),
                SearchScope = _searchScope
            };

            return result;
        }
    }
}
