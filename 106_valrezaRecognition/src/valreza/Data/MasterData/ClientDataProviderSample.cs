/*
 * Reads every row of the Clients table from the Access invoice database at ScriptPath and maps
 * each row to a Receiver. It takes no configuration and always uses Access, so ScriptPath must be
 * assigned before GetData is called. The validation overloads delegate to the three-argument form,
 * which returns no rules.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Addresses;
using System.Data;
using valreza.Data.MasterData.Contracts;

namespace valreza.Data.MasterData
{
	[Serializable]
    public class ClientDataProviderSample : IMasterDataProvider<Receiver>
    {
        #region Private Members
        /// <summary>
        /// Empty until assigned through ScriptPath. GetData passes it to DatabaseFactory with the
        /// database name "invoice".
        /// </summary>
        private string scriptPath;
        #endregion

        #region Properties
        public string ScriptPath
        {
            get { return scriptPath; }
            set { scriptPath = value; }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Each call opens the database, reads all rows into a new list, and disposes the reader
        /// and the database before returning. An empty table gives an empty list.
        /// </summary>
        public IEnumerable<Receiver> GetData()
        {
            List<Receiver> clients = new List<Receiver>();
            using (Database db = DatabaseFactory.CreateDatabase("invoice", ScriptPath, DatabaseType.Generic, DatabaseProvider.MsAccess))
            {
                using (IDataReader recClients = db.ExecuteReader("SELECT * FROM Clients"))
                {
                    object obj = null;
                    while (recClients.Read())
                    {
                        Receiver client = new Receiver();
                        
                        obj = recClients["ClientId"];
                        // Missing values map to 0 for the id and to an empty string for each text
                        // column. For example, a row with ClientId 7 and a DBNull City yields Id 7
                        // and City "".
                        client.Id = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? Convert.ToInt32(obj) : 0;

                        obj = recClients["Name"];
                        client.Name= ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString():"" ;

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

            return clients;
        }

        /// <summary>
        /// Always null, never an empty sequence.
        /// </summary>
        /// <summary>
        /// As the overload with a field name, for all fields.
        /// </summary>
        public IEnumerable<ValidationData> GetValidation(Receiver data, int type)
        {
            return GetValidation(data, type, null);
        }

        public IEnumerable<ValidationData> GetValidation(Receiver data)
        {
            // Uses type 0 and no field name.
            return GetValidation(data, 0, null);
        }

        public IEnumerable<ValidationData> GetValidation(Receiver data, int type, string fieldName)
        {
            return null;
        }

        #endregion

        #region Events

        public event UpdateMasterDataEventHandler<Receiver> UpdateSupplierData;
        public event RefreshMasterDataEventHandler RefreshSupplierData;
		#endregion
	}
}
