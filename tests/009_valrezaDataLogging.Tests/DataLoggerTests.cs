using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace valreza.Data.Logging.Tests
{
    public class DataLoggerTests
    {
        [Fact]
        public void BatchnameAndFilenameRoundTrip()
        {
            var path = Path.Combine("scans", "2024", "invoice.tif");
            Assert.Equal("invoice.tif", path.GetDetailedBatchname());

            var batch = new Batch { Batchname = path.GetDetailedBatchname(), FileDirectory = new FileDirectory { Path = Path.GetDirectoryName(path) } };
            Assert.Equal(path, batch.ExtractFilename());
            Assert.Equal(path, new Testsetbatch { Batch = batch }.ExtractFilename());

            // A batch whose file did not exist is logged with the empty directory: its file name is the name alone.
            Assert.Equal("invoice.tif", new Batch { Batchname = "invoice.tif", FileDirectory = new FileDirectory { Path = "" } }.ExtractFilename());
        }

        [Fact]
        public void DataLoggerOpensItsSqlServerLoggingDatabase()
        {
            // A server that the test starts and stops: nothing answers on its port any more.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var connectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=valreza_invoice_logging;User ID=sa;Password=x;Connect Timeout=2";
            Assert.Throws<SqlException>(() => new DataLogger(connectionString));
        }
    }
}
