/*
 * Bindable settings of one LDAP import row. Most setters raise PropertyChanged, only when the
 * value differs, while Id, SourceName and the mapping list change silently. Clone and Import copy
 * a row and give it its own copies of the field mappings, so the copy's mappings can be edited
 * separately.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Runtime.CompilerServices;
using valreza.ImportExport.ExternalDataImport;
using valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    /// <summary>
    /// One import row of an LDAP data source: the import target (ImportTable), the directory search
    /// (BaseDn, LdapFilter, SearchScope) and the mapping of fields to directory attributes.
    /// </summary>
    public class LdapDatasourceRowConfigModel : INotifyPropertyChanged, ICloneable
    {
        private Guid _objectId;
        public Guid ObjectId
        {
            // A row read before an id is set gets a fresh Guid and keeps it.
            get
            {
                // Example: cloning a row whose id was never set reads its ObjectId, which first
                // gives the source a new Guid. The clone then receives that same Guid, so both
                // carry one id.
                if (_objectId == Guid.Empty)
                {
                    _objectId = Guid.NewGuid();
                }
                return _objectId;
            }
            set
            {
                // Setting Guid.Empty stores it, and the next read replaces it with a new Guid.
                if (value == _objectId) return;
                _objectId = value;
                OnPropertyChanged();
            }
        }

        [Browsable(false)]
        public int Id { get; set; }

        private string _importTable;
        public string ImportTable
        {
            get { return _importTable; }
            set
            {
                if (value == _importTable) return;
                _importTable = value;
                OnPropertyChanged();
            }
        }

        public string SourceName { get; set; }

        /// <summary>
        /// New rows are active, BaseDn and LdapFilter start as empty strings rather than null, and
        /// SearchScope starts as Subtree.
        /// </summary>
        private bool _isActive = true;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (value == _isActive) return;
                _isActive = value;
                OnPropertyChanged();
            }
        }

        private string _baseDn = string.Empty;
        public string BaseDn
        {
            get { return _baseDn; }
            set
            {
                if (value == _baseDn) return;
                _baseDn = value;
                OnPropertyChanged();
            }
        }

        private string _ldapFilter = string.Empty;
        public string LdapFilter
        {
            get { return _ldapFilter; }
            set
            {
                if (value == _ldapFilter) return;
                _ldapFilter = value;
                OnPropertyChanged();
            }
        }

        private SearchScope _searchScope = SearchScope.Subtree;
        public SearchScope SearchScope
        {
            get { return _searchScope; }
            set
            {
                if (value == _searchScope) return;
                _searchScope = value;
                OnPropertyChanged();
            }
        }

        [Browsable(false)]
        public List<LdapFieldMappingConfigurationConfigModel> LdapFieldMappingConfigurationConfigModelList { get; } = new List<LdapFieldMappingConfigurationConfigModel>();

        private ExternalDataImportTestResult _testResult;
        public ExternalDataImportTestResult TestResult
        {
            get { return _testResult; }
            set
            {
                if (value == _testResult) return;
                _testResult = value;
                OnPropertyChanged();
            }
        }

        private int? _progress;
        public int? Progress
        {
            get { return _progress; }
            set
            {
                if (value == _progress) return;
                _progress = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Copies the row with the same ObjectId and copies of its field mappings.
        /// </summary>
        public object Clone()
        {
            // Starts from a fresh row, whose values Import then overwrites.
            var clone = new LdapDatasourceRowConfigModel();
            clone.Import(this);
            return clone;
        }

        /// <summary>
        /// Takes over all values of the given row, its field mappings as copies.
        /// </summary>
        public void Import(LdapDatasourceRowConfigModel row)
        {
            Id = row.Id;
            ObjectId = row.ObjectId;
            ImportTable = row.ImportTable;
            IsActive = row.IsActive;
            BaseDn = row.BaseDn;
            LdapFilter = row.LdapFilter;
            SearchScope = row.SearchScope;
            TestResult = row.TestResult;
            // The copies are built before the list is cleared, so importing a row into itself
            // keeps its mappings, as fresh copies, instead of emptying them.
            var mappings = row.LdapFieldMappingConfigurationConfigModelList.Select(mapping => (LdapFieldMappingConfigurationConfigModel)mapping.Clone()).ToList();
            LdapFieldMappingConfigurationConfigModelList.Clear();
            LdapFieldMappingConfigurationConfigModelList.AddRange(mappings);
        }
    }
}
