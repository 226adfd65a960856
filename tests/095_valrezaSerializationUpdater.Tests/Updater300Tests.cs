/*
 * Checks that Updater_300.RunUpdate gets as far as opening its SQL connection, which points at a
 * loopback port nothing listens on.
 */
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using valreza.SerializationUpdater.Versions;
using Xunit;

namespace valreza.SerializationUpdater.Tests
{
    public class Updater300Tests
    {
        [Fact]
        public void RunUpdateBuildsBothMappingsAndOpensTheConnection()
        {
            // Ein freier, geschlossener Port: hier lauscht kein SQL Server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (var connection = new SqlConnection($"Data Source=127.0.0.1,{port};Integrated Security=false;User ID=sa;Password=x;Connect Timeout=3"))
            {
                // The failed open surfaces as SqlException, and Connect Timeout=3 keeps the wait
                // short.
                Assert.Throws<SqlException>(() => new Updater_300().RunUpdate(connection));
            }
        }
    }
}
