/*
 * Loads client address records from the invoice master-data store and turns each one into a
 * Receiver. The ScriptConfiguration given to the constructor picks the store: SQL Server Compact,
 * read through a LINQ to SQL context built from the script path, or an Access database opened
 * through DatabaseFactory. Any other provider yields an empty list. Configuration must be set
 * before GetData is called, since both branches read its Provider.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.CaptureThis.Common.Addresses;
using valreza.Data.Logging;
using valreza.Data.MasterData.Contracts;
using valreza.Recognition.Configuration;
using ScriptConfiguration = valreza.Recognition.Configuration.ScriptConfiguration;

namespace valreza.Data.MasterData
{
	[Serializable]
    public class ClientDataProvider : IMasterDataProvider<Receiver>
    {
        #region Private members

		/// <summary>
		/// Read on every call, so replacing it through the internal property changes the store that
		/// later calls use.
		/// </summary>
		private ScriptConfiguration configuration;
		/// <summary>
		/// Passed with the database name "invoice" to MasterdataSqlCe.CreateConnectionString or
		/// DatabaseFactory to locate the store.
		/// </summary>
		private string scriptPath;

        #endregion

        #region Constructor

		public ClientDataProvider(string scriptPath, ScriptConfiguration configuration)
		{
			this.configuration = configuration;
			this.scriptPath = scriptPath;
		}

        #endregion

        #region Properties

		internal ScriptConfiguration Configuration
		{
			get { return configuration; }
			set { configuration = value; }
		}
	
		public string ScriptPath
		{
			get { return scriptPath; }
			set { scriptPath = value; }
		}
	
        #endregion

        #region Public functions

	    /// <summary>
	    /// Builds a fresh list on each call and reads the whole Clients table. Nothing is cached,
	    /// so each call reopens the database.
	    /// </summary>
	    public IEnumerable<Receiver> GetData()
        {
            List<Receiver> clients = new List<Receiver>();

			if (Configuration.Provider == DatabaseProvider.SqlServerCeDotNet35)
			{
				using (Valreza_Invoice_masterdata sql = new Valreza_Invoice_masterdata(MasterdataSqlCe.CreateConnectionString(ScriptPath, "invoice")))
				{
					// A missing SQL Server Compact database is created first. The query then runs
					// against empty tables and yields no clients.
					if (!sql.DatabaseExists())
						sql.CreateDatabase();

					IQueryable<valreza.Data.MasterData.Client> elements = from v in sql.Clients select v;
					foreach (valreza.Data.MasterData.Client item in elements)
					{
						Receiver client = new Receiver();
						client.Name = item.Name;
						client.Street = item.Street;
						client.Zip = item.Zip;
						client.City = item.City;
						client.Country = item.Country;
						// ClientId goes through Convert.ToInt32 to fit Receiver.Id.
						client.Id = Convert.ToInt32(item.ClientId);
						clients.Add(client);
					}
				}
			}
			else if (Configuration.Provider == DatabaseProvider.MsAccess)
			{
				using (Database db = DatabaseFactory.CreateDatabase("invoice", ScriptPath, DatabaseType.Generic, DatabaseProvider.MsAccess))
				{
					using (IDataReader recClients = db.ExecuteReader("Select * from Clients"))
					{
						object obj = null;
						while (recClients.Read())
						{
							Receiver client = new Receiver();

							obj = recClients["ClientId"];
							// In the Access branch a null or DBNull column becomes 0 for the id
							// and an empty string for text. Missing data therefore leaves no
							// Receiver text field null.
							client.Id = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? Convert.ToInt32(obj) : 0;

							obj = recClients["Name"];
							client.Name = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recClients["Street"];
							client.Street = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recClients["Zip"];
							client.Zip = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recClients["City"];
							client.City = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recClients["Country"];
							client.Country = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							clients.Add(client);
						}
					}
				}
			}

            // If the provider matches neither branch, the list is returned empty, not null.
            IEnumerable<Receiver> retVal = clients;
            return retVal;
        }
        /// <summary>
        /// Clients carry no validation rules here: every provider path returns null, not an empty
        /// sequence, so callers must check for null.
        /// </summary>
        /// <summary>
        /// As the overload with a field name, for all fields.
        /// </summary>
        public IEnumerable<ValidationData> GetValidation(Receiver data, int type)
        {
            return GetValidation(data, type, null);
        }

        /// <summary>
        /// Passes type 0 and a null field name.
        /// </summary>
        public IEnumerable<ValidationData> GetValidation(Receiver data)
        {
            return GetValidation(data, 0, null);
        }

        public IEnumerable<ValidationData> GetValidation(Receiver data, int type, string fieldName)
        {
			if (this.Configuration.Provider == DatabaseProvider.SqlServerCeDotNet35)
			{
				return null;
			}
			else if (configuration.Provider == DatabaseProvider.MsAccess)
			{
				return null;
			}

			return null;

        }
	    #endregion

        #region Events

        public event UpdateMasterDataEventHandler<Receiver> UpdateSupplierData;
        public event RefreshMasterDataEventHandler RefreshSupplierData;
        #endregion
    }
}
