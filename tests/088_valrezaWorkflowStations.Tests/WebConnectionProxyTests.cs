using System.Collections.Generic;
using System.ServiceModel;
using valreza.CaptureThis.Common;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Xunit;

namespace valreza.Workflow.Stations.Tests
{
    /// <summary>
    /// Server side of a few calls of the web-connection contract, with the same actions: replies are compressed with the default engine.
    /// </summary>
    [ServiceContract(Name = "IWebConnectionService", Namespace = "http://tempuri.org/")]
    public interface IWebConnectionHost
    {
        [OperationContract] bool CheckConnection();
        [OperationContract] byte[] GetProfile(string profileName);
        [OperationContract] byte[] GetFields();
        [OperationContract] void InsertLogEntry(byte[] logEntry);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WebConnectionHost : IWebConnectionHost
    {
        public LogEntry Logged;
        public bool CheckConnection() => true;
        public byte[] GetProfile(string profileName) => new Profile { Name = profileName }.ObjectToCompressedBytes(PayloadHelper.GetDefault());
        public byte[] GetFields() => new List<Field> { new Field { Name = "InvoiceNumber" } }.ObjectToCompressedBytes(PayloadHelper.GetDefault());
        public void InsertLogEntry(byte[] logEntry) => Logged = (LogEntry)logEntry.CompressedBytesToObject(PayloadHelper.GetDefault());
    }

    public class WebConnectionProxyTests
    {
        [Fact]
        public void WebModeCallsReachTheWebConnectionService()
        {
            var service = new WebConnectionHost();
            var host = new ServiceHost(service, ServicePortHelper.CreateUri("WebConnectionService", "127.0.0.1", "18773", false));
            host.AddServiceEndpoint(typeof(IWebConnectionHost), ServicePortHelper.CreateDefaultBinding(), "");
            host.Open();
            try
            {
                IWebConnection proxy = new WebConnectionProxyImpl(new LearningArgumentParser(new[] { "/Workflow=127.0.0.1", "/Port=18773" }));
                Assert.True(proxy.CheckConnection());
                Assert.Equal("Standard", proxy.GetProfile("Standard").Name);

                // Loaded fields always carry a settings container.
                var field = Assert.Single(proxy.GetFields());
                Assert.Equal("InvoiceNumber", field.Name);
                Assert.NotNull(field.CompletionAndTrainingsSettings);

                proxy.InsertLogEntry(new LogEntry { ArchiveId = "A-1", Message = "exportiert" });
                Assert.Equal("A-1", service.Logged.ArchiveId);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void AnUnreachableServiceIsReportedAsNoConnection()
        {
            Assert.False(new WebConnectionProxyImpl("127.0.0.1", "18774").CheckConnection());
        }
    }
}
