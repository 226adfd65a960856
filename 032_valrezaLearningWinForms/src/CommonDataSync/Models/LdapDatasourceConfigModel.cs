/*
 * Bindable settings of one LDAP data source. Every setter raises PropertyChanged only when the
 * value actually changes, so bound editors are not refreshed by equal updates. Clone and Import
 * give a model with the same settings and its own copies of the rows, so editing one model's rows
 * leaves the other's untouched. Import writes through the public setters, so it raises a change
 * event for each value that differs.
 */
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Runtime.CompilerServices;
using valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    /// <summary>
    /// Editable settings of an LDAP data source: the directory connection and its rows. Defaults:
    /// port 389, protocol version 3, authentication Basic.
    /// </summary>
    public class LdapDatasourceConfigModel : IDatasourceConfigModel, INotifyPropertyChanged, System.ICloneable
    {
        private int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                if (value == _id) return;
                _id = value;
                OnPropertyChanged();
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title) return;
                _title = value;
                OnPropertyChanged();
            }
        }

        private string _serverName;
        public string ServerName
        {
            get { return _serverName; }
            set
            {
                if (value == _serverName) return;
                _serverName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The field initialisers set the values a new model holds until a setter or Import changes
        /// them; Clone overwrites them all.
        /// </summary>
        private int _serverPort = 389;
        public int ServerPort
        {
            get { return _serverPort; }
            set
            {
                if (value == _serverPort) return;
                _serverPort = value;
                OnPropertyChanged();
            }
        }

        private bool _useSsl;
        public bool UseSsl
        {
            get { return _useSsl; }
            set
            {
                if (value == _useSsl) return;
                _useSsl = value;
                OnPropertyChanged();
            }
        }

        private AuthType _authType = AuthType.Basic;
        public AuthType AuthType
        {
            get { return _authType; }
            set
            {
                if (value == _authType) return;
                _authType = value;
                OnPropertyChanged();
            }
        }

        private int _protocolVersion = 3;
        public int ProtocolVersion
        {
            get { return _protocolVersion; }
            set
            {
                if (value == _protocolVersion) return;
                _protocolVersion = value;
                OnPropertyChanged();
            }
        }

        private bool _trustAllCertificates;
        public bool TrustAllCertificates
        {
            get { return _trustAllCertificates; }
            set
            {
                if (value == _trustAllCertificates) return;
                _trustAllCertificates = value;
                OnPropertyChanged();
            }
        }

        private string _bindDn;
        public string BindDn
        {
            get { return _bindDn; }
            set
            {
                if (value == _bindDn) return;
                _bindDn = value;
                OnPropertyChanged();
            }
        }

        private string _bindPassword;
        public string BindPassword
        {
            get { return _bindPassword; }
            set
            {
                if (value == _bindPassword) return;
                _bindPassword = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as an empty list, so a new model and Clone always have a list for Import to fill.
        /// </summary>
        private BindingList<LdapDatasourceRowConfigModel> _datasourceRows = new BindingList<LdapDatasourceRowConfigModel>();
        public BindingList<LdapDatasourceRowConfigModel> DatasourceRows
        {
            get { return _datasourceRows; }
            set
            {
                // BindingList does not override Equals, so this compares list instances. Assigning
                // the same list raises no event; a different list with the same rows does.
                if (Equals(_datasourceRows, value)) return;
                _datasourceRows = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Deep copy: the rows are cloned too.
        /// </summary>
        public object Clone()
        {
            // The new model starts from the field defaults and its own empty row list. Import then
            // overwrites every setting and fills that list with row clones.
            var model = new LdapDatasourceConfigModel();
            model.Import(this);
            return model;
        }

        /// <summary>
        /// Copies the settings through the setters and replaces the rows with clones, keeping the
        /// list instance so bindings to it stay attached.
        /// </summary>
        public void Import(LdapDatasourceConfigModel ldapDatasourceConfigModel)
        {
            // Example: importing a model with ServerPort 636 into one holding 389 raises
            // PropertyChanged for ServerPort, while an equal Title raises nothing.
            Id = ldapDatasourceConfigModel.Id;
            Title = ldapDatasourceConfigModel.Title;
            ServerName = ldapDatasourceConfigModel.ServerName;
            ServerPort = ldapDatasourceConfigModel.ServerPort;
            UseSsl = ldapDatasourceConfigModel.UseSsl;
            AuthType = ldapDatasourceConfigModel.AuthType;
            ProtocolVersion = ldapDatasourceConfigModel.ProtocolVersion;
            TrustAllCertificates = ldapDatasourceConfigModel.TrustAllCertificates;
            BindDn = ldapDatasourceConfigModel.BindDn;
            BindPassword = ldapDatasourceConfigModel.BindPassword;

            // Clearing the existing BindingList instead of assigning a new one keeps
            // DatasourceRows on the same instance, so no DatasourceRows change event is raised.
            // The list itself reports the clear and each add through ListChanged.
            DatasourceRows.Clear();
            foreach (var datasourceRow in ldapDatasourceConfigModel.DatasourceRows)
            {
                // Each clone keeps the row's ObjectId but has separate copies of its field
                // mappings.
                DatasourceRows.Add((LdapDatasourceRowConfigModel)datasourceRow.Clone());
            }
        }
    }
}
