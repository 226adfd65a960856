using System;
using System.Net;
using System.Net.Sockets;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using Xunit;

namespace valreza.AF.Data.Tests
{
    public class UnitOfWorkTests
    {
        [Fact]
        public void PasswordIsMaskedInConnectionString()
        {
            Assert.Equal("Server=db;User Id=sa;Password=******;", ConnectionStringPasswordReplace.ReplacePassword("Server=db;User Id=sa;Password=geheim;"));
            Assert.Equal("Server=db", ConnectionStringPasswordReplace.ReplacePassword("Server=db"));
        }

        [Fact]
        public void UnreachableServerFailsWithMaskedPassword()
        {
            // A port of this machine that was free a moment ago: nothing answers there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var factory = new DBConnectionFactory().Setup("Data Source=127.0.0.1," + port + ";Initial Catalog=valreza;User Id=sa;Password=geheim;Connect Timeout=3");
            var ex = Assert.Throws<OperationCanceledException>(() => new UnitOfWorkFactory(factory).Create());
            Assert.DoesNotContain("geheim", ex.Message);
            Assert.Contains("Password=******", ex.Message);
        }
    }
}
