using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace valreza.Data.Controls
{
    public delegate void DataConnectionChangedEventHandler(object sender, DataConnectionChangedEventArgs e);

    public class DataConnectionChangedEventArgs : EventArgs
    {
        public DataConnectionChangedEventArgs(IDBConnection dbConnection)
        {
            DbConnection = dbConnection;
        }

        public IDBConnection DbConnection { get; }

        /// <summary>The ADO.NET connection of DbConnection, for the table and column pickers.</summary>
        public System.Data.IDbConnection Connection => DbConnection?.Connection;
    }

    /// <summary>
    /// Entry of a SQL Server connection (server, catalog, user and password or Windows login). "Übernehmen" creates the
    /// connection from the entries and reports it through ChangedDataConnection; setting DbConnection shows its values.
    /// </summary>
    public class DBConnectionControl : UserControl
    {
        private readonly TextBox _server = new TextBox();
        private readonly TextBox _catalog = new TextBox();
        private readonly TextBox _user = new TextBox();
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true };
        private readonly CheckBox _integratedSecurity = new CheckBox { Text = "Windows-Anmeldung", AutoSize = true };
        private readonly Button _apply = new Button { Text = "Übernehmen" };
        private IDBConnection _dbConnection;

        public event DataConnectionChangedEventHandler ChangedDataConnection;

        public DBConnectionControl()
        {
            int top = 8;
            foreach (var (caption, box) in new[] { ("Server", _server), ("Datenbank", _catalog), ("Benutzer", _user), ("Passwort", _password) })
            {
                Controls.Add(new Label { Text = caption, Location = new Point(8, top + 3), AutoSize = true });
                box.Name = caption;
                box.Location = new Point(100, top);
                box.Width = 240;
                Controls.Add(box);
                top += 30;
            }
            _integratedSecurity.Location = new Point(100, top);
            _integratedSecurity.CheckedChanged += (sender, e) => _user.Enabled = _password.Enabled = !_integratedSecurity.Checked;
            _apply.Location = new Point(100, top + 30);
            _apply.Click += (sender, e) => ApplyConnection();
            Controls.Add(_integratedSecurity);
            Controls.Add(_apply);
        }

        public string Server { get { return _server.Text; } set { _server.Text = value; } }
        public string Catalog { get { return _catalog.Text; } set { _catalog.Text = value; } }
        public string User { get { return _user.Text; } set { _user.Text = value; } }
        public string Password { get { return _password.Text; } set { _password.Text = value; } }
        public bool IntegratedSecurity { get { return _integratedSecurity.Checked; } set { _integratedSecurity.Checked = value; } }

        /// <summary>The connections made here are SQL Server connections (<see cref="DBConnection"/>).</summary>
        public DatabaseProvider Provider { get; set; } = DatabaseProvider.MsSql;
        public bool OracleEnabled { get; set; }
        public bool VistaDBEnabled { get; set; }
        public bool SubControlsEnabled { get; set; }

        public IDBConnection DbConnection
        {
            get { return _dbConnection; }
            set
            {
                _dbConnection = value;
                if (value == null) return;
                Server = value.Server;
                Catalog = value.Catalog;
                User = value.User;
                Password = value.Password;
                IntegratedSecurity = value.IntegratedSecurity;
            }
        }

        private void ApplyConnection()
        {
            var builder = new SqlConnectionStringBuilder { DataSource = Server, InitialCatalog = Catalog, IntegratedSecurity = IntegratedSecurity };
            if (!IntegratedSecurity)
            {
                builder.UserID = User;
                builder.Password = Password;
            }
            _dbConnection = new DBConnection(builder.ConnectionString);
            ChangedDataConnection?.Invoke(this, new DataConnectionChangedEventArgs(_dbConnection));
        }
    }
}
