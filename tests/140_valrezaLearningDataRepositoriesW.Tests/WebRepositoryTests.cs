/*
 * Hosts a WCF service on the loopback address that stands in for the web connection and points the
 * shared proxy at it. It then checks that the web profile and log repositories send and receive
 * compressed objects through that service.
 */
using System.Collections.Generic;
using System.ServiceModel;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Stations;
using Xunit;

namespace valreza.Learning.Data.Repositories.Web.Tests
{
    /// <summary>
    /// Server side of the web-connection calls that the profile and log repositories make; replies are compressed with the default engine.
    /// </summary>
    [ServiceContract(Name = "IWebConnectionService", Namespace = "http://tempuri.org/")]
    public interface IProfileAndLogHost
    {
        [OperationContract] byte[] LoadActiveProfiles();
        [OperationContract] byte[] GetProfile(string profileName);
        [OperationContract] int GetProfileIdByArchiveId(string archiveId);
        [OperationContract] void InsertLogEntry(byte[] logEntry);
    }

    /// <summary>
    /// Single instance mode lets the host wrap the existing service object, so the test can read
    /// Logged from that same object afterwards.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ProfileAndLogHost : IProfileAndLogHost
    {
        public readonly List<Profile> Profiles = new List<Profile> { new Profile { Name = "Standard" }, new Profile { Name = "Eingang" } };
        public LogEntry Logged;
        /// <summary>
        /// Returns both profiles in list order, which the test checks as Standard then Eingang.
        /// </summary>
        public byte[] LoadActiveProfiles() => ((IList<Profile>)Profiles).ObjectToCompressedBytes(PayloadHelper.GetDefault());
        public byte[] GetProfile(string profileName) => Profiles.Find(p => p.Name == profileName).ObjectToCompressedBytes(PayloadHelper.GetDefault());
        /// <summary>
        /// Only archive id A-7 is known and maps to 7; any other id gives -1.
        /// </summary>
        public int GetProfileIdByArchiveId(string archiveId) => archiveId == "A-7" ? 7 : -1;
        /// <summary>
        /// Keeps the decompressed entry so the test can check what the repository sent.
        /// </summary>
        public void InsertLogEntry(byte[] logEntry) => Logged = (LogEntry)logEntry.CompressedBytesToObject(PayloadHelper.GetDefault());
    }

    public class WebRepositoryTests
    {
        [Fact]
        public void WebRepositoriesReadAndWriteThroughTheWebConnection()
        {
            var service = new ProfileAndLogHost();
            var host = new ServiceHost(service, ServicePortHelper.CreateUri("WebConnectionService", "127.0.0.1", "18784", false));
            host.AddServiceEndpoint(typeof(IProfileAndLogHost), ServicePortHelper.CreateDefaultBinding(), "");
            host.Open();
            // The proxy is static shared state, so its old value is kept here and restored in
            // finally.
            var previous = WebConnection.Proxy;
            try
            {
                // The workflow host and port arguments match the service host opened above.
                WebConnection.Proxy = new WebConnectionProxyImpl(new LearningArgumentParser(new[] { "/Workflow=127.0.0.1", "/Port=18784" }));

                IProfileRepository profiles = new ProfileRepositoryWeb(new UnitOfWorkForWeb());
                Assert.Equal(new[] { "Standard", "Eingang" }, new List<Profile>(profiles.LoadActiveProfiles()).ConvertAll(p => p.Name));
                Assert.Equal("Eingang", profiles.GetProfile("Eingang").Name);
                Assert.Equal(7, profiles.GetProfileIdByArchiveId("A-7"));

                ILogRepository log = new LogRepositoryWeb(new UnitOfWorkForWeb());
                log.Insert(new LogEntry { ArchiveId = "A-7", Message = "exportiert" });
                Assert.Equal("exportiert", service.Logged.Message);
            }
            finally
            {
                WebConnection.Proxy = previous;
                // Closing the host in finally frees the port even when an assert fails.
                host.Close();
            }
        }
    }
}
