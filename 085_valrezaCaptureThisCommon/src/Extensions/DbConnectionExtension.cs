/*
 * Derives a machine host name from a SQL Server instance string, either passed directly or taken
 * from a connection's Server value.
 */
namespace valreza.CaptureThis.Common.Extensions
{
	using System;
	using AF.Common.Tools;

	using valreza.Data;

	public static class DBConnectionExtension
	{
		public static string GetServerHostName(this IDBConnection connection)
		{
			if (connection == null) throw new ArgumentNullException("connection");

			return GetHostNameBySqlInstance(connection.Server);
		}

		/// <summary>
		/// sqlServerInstance: 1. *.XYS, 2. localhost\instanznname 3. localhost/Name
		///  HOST01\SQLEXPRESS, HOST02\TEST
		/// </summary>
		/// <param name="sqlServerInstance"></param>
		/// <returns></returns>
		public static string GetHostNameBySqlInstance(this string sqlServerInstance)
		{
			var host = sqlServerInstance.ReadUntilChar('\\', '/', ',');
			// Local aliases are replaced by the DNS host name; if that lookup throws, the
			// environment's machine name is returned instead, so (local)\SQLEXPRESS yields this
			// machine's name.
			if (host == "local" || host == "(local)" || host == ".")
			{
				try
				{
					host = System.Net.Dns.GetHostName();
				}

				catch (Exception)
				{
					return EnvironmentTools.MachineName;
				}
			}

			return host;
		}
	}


}
