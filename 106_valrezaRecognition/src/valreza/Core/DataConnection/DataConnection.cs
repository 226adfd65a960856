/*
 * Holds one process-wide SQL Server connection and the supplier and client column mappings, all in
 * static fields. On first use the DBConnection getter builds each missing piece from XML files
 * next to the executable, and it reopens the connection whenever it is not open. SupplierSetting
 * and ClientSettings therefore stay null until DBConnection has been read once or they are set
 * directly.
 */
using valreza.AF.Common;
using valreza.Data;
using valreza.CaptureThis.Common.ObjectBuilder;
using System.Windows.Forms;

namespace valreza.Core.DataConnection
{
	public class DataConnection
	{
		/// <summary>
		/// Gets or sets the settings for the connector.
		/// </summary>
		/// <value>The settings.</value>
		public static ConnectionSetting ClientSettings { get => clientSettings; set => clientSettings = value; }

		/// <summary>
		/// Each file name starts with a backslash because it is appended directly to
		/// Application.StartupPath.
		/// </summary>
		public static string datafile = @"\DataConnection.xml";
		public static string settingfile = @"\SQLSupplierSettings.xml";
		public static string settingfileClients = @"\SQLClientSettings.xml";
		private static ConnectionSetting clientSettings;
		private static SqlServerConnection dbConnection;
		private static ConnectionSetting supplierSettings;

		/// <summary>
		/// Gets the DB connection.
		/// </summary>
		public static SqlServerConnection DBConnection
		{
			get
			{
				if (dbConnection == null)
				{
					dbConnection = ObjectBuilderBaseFactory.BuildUp<SqlServerConnection>(Application.StartupPath + datafile, "DataConnection/Property");
				}

				if (supplierSettings == null)
				{
					supplierSettings = ObjectBuilderBaseFactory.BuildUp<ConnectionSetting>(Application.StartupPath + settingfile, "DataConnection/Property");
				}

				if (clientSettings == null)
				{
					clientSettings = ObjectBuilderBaseFactory.BuildUp<ConnectionSetting>(Application.StartupPath + settingfileClients, "DataConnection/Property");
				}
				// This check runs on every access, so a caller that disposes the returned
				// connection gets it reconnected the next time this getter is read.
				if (dbConnection.State != System.Data.ConnectionState.Open)
				{
					dbConnection.Connect();
				}

				return dbConnection;
			}
		}

		/// <summary>
		/// Gets or sets the supplier setting.
		/// </summary>
		/// <value>The supplier setting.</value>
		public static ConnectionSetting SupplierSetting { get => supplierSettings; set => supplierSettings = value; }
	}
}
