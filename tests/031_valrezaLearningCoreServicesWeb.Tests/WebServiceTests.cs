/*
 * Hosts an in-process WCF service on the local machine at port 18785 that answers the
 * web-connection calls with fixed or echoed data. The static WebConnection proxy is pointed at it,
 * so the web variants of the address, duplicate finder, lookup table and statistic services can be
 * tested across a real channel. Every object travels as compressed bytes made with the default
 * payload engine in both directions. The server therefore unpacks arguments with the same helpers
 * it packs replies with.
 */
using System.Collections.Generic;
using System.ServiceModel;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.Web.Lookups;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Stations;
using Xunit;

namespace valreza.Learning.Core.Services.Web.Tests
{
    /// <summary>
    /// Server side of the web-connection calls that the web services make; replies are compressed with the default engine.
    /// </summary>
    [ServiceContract(Name = "IWebConnectionService", Namespace = "http://tempuri.org/")]
    public interface IWebServicesHost
    {
        [OperationContract] byte[] CreateDatabaseSearchCacheForAddresses(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, int profileId);
        [OperationContract] byte[] CreateDatabaseSearchCacheForAddresses2(byte[] addressConfig, AddressType addressType, int clientId, bool splitColumnValues, int profileId);
        [OperationContract] byte[] FilterAddresses(byte[] address, int clientId, int profileId, AddressType addressType, int addressConfigId);
        [OperationContract] byte[] GetLookupTables();
        [OperationContract] byte[] GetLookupTable(int id);
        [OperationContract] void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber);
    }

    /// <summary>
    /// A ServiceHost built from an object instance needs single instance mode; the tests also read
    /// SenderNumberOf from that same object.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WebServicesHost : IWebServicesHost
    {
        public readonly List<LookupTable> Tables = new List<LookupTable> { new LookupTable { Id = 1, InternalName = "Kostenstellen" }, new LookupTable { Id = 2, InternalName = "Projekte" } };
        public string SenderNumberOf;

        /// <summary>
        /// Names the cache after config id and client id: config 5 and client 3 give
        /// gespeichert-5-3.
        /// </summary>
        public byte[] CreateDatabaseSearchCacheForAddresses(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, int profileId)
            => new DatabaseSearchCache("gespeichert-" + addressConfigId + "-" + clientId).ObjectToCompressedBytes(PayloadHelper.GetDefault());
        /// <summary>
        /// Unpacks the whole configuration sent by the client and names the cache after it, so
        /// Kreditoren gives neu-Kreditoren.
        /// </summary>
        public byte[] CreateDatabaseSearchCacheForAddresses2(byte[] addressConfig, AddressType addressType, int clientId, bool splitColumnValues, int profileId)
            => new DatabaseSearchCache("neu-" + ((AddressConfig)addressConfig.CompressedBytesToObject(PayloadHelper.GetDefault())).Name).ObjectToCompressedBytes(PayloadHelper.GetDefault());
        public byte[] FilterAddresses(byte[] address, int clientId, int profileId, AddressType addressType, int addressConfigId)
        {
            var sent = (Address)address.CompressedBytesToObject(PayloadHelper.GetDefault());
            // Returns one entry keyed by address id and config id: address 12 with config 5 gives
            // K-12-5.
            return new Dictionary<string, Address> { { "K-" + sent.Id + "-" + addressConfigId, sent } }.ObjectToCompressedBytes(PayloadHelper.GetDefault());
        }
        public byte[] GetLookupTables() => ((IList<LookupTable>)Tables).ObjectToCompressedBytes(PayloadHelper.GetDefault());
        public byte[] GetLookupTable(int id) => Tables.Find(t => t.Id == id).ObjectToCompressedBytes(PayloadHelper.GetDefault());
        /// <summary>
        /// Records the call so the test can check what arrived.
        /// </summary>
        public void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber) => SenderNumberOf = archiveId + "=" + senderNumber;
    }

    public class WebServiceTests : System.IDisposable
    {
        private readonly WebServicesHost _service = new WebServicesHost();
        private readonly ServiceHost _host;
        /// <summary>
        /// Field initializers run before the constructor replaces the proxy, so this keeps the
        /// previous proxy for Dispose to restore.
        /// </summary>
        private readonly IWebConnection _previous = WebConnection.Proxy;

        public WebServiceTests()
        {
            // Host, port and service name here must agree with the arguments given to the proxy
            // below, or the clients reach no endpoint.
            _host = new ServiceHost(_service, ServicePortHelper.CreateUri("WebConnectionService", "127.0.0.1", "18785", false));
            _host.AddServiceEndpoint(typeof(IWebServicesHost), ServicePortHelper.CreateDefaultBinding(), "");
            _host.Open();
            WebConnection.Proxy = new WebConnectionProxyImpl(new LearningArgumentParser(new[] { "/Workflow=127.0.0.1", "/Port=18785" }));
        }

        public void Dispose()
        {
            // The static proxy is restored first, so later code does not keep using the closed
            // host.
            WebConnection.Proxy = _previous;
            _host.Close();
        }

        [Fact]
        public void AddressSearchCacheComesFromTheServerByConfigIdOrWholeUnsavedConfig()
        {
            IAddressService addresses = new AddressServiceWeb();
            var stored = (DatabaseSearchCache)addresses.GetDatabaseSearchCacheForAddressConfig(5, AddressType.Sender, 3, false, 1);
            Assert.Equal("gespeichert-5-3", stored.InternalNameOfValueList);

            // Config id 0 with a whole configuration takes the second server call, which sends the
            // configuration instead of an id.
            var unsaved = (DatabaseSearchCache)addresses.GetDatabaseSearchCacheForAddressConfig(0, AddressType.Sender, 3, false, new AddressConfig { Name = "Kreditoren" }, 1);
            Assert.Equal("neu-Kreditoren", unsaved.InternalNameOfValueList);
        }

        [Fact]
        public void DuplicateAddressFinderFiltersOnTheServer()
        {
            var finder = new DuplicateAddressFinderWeb();
            // The configuration's Id 5 is what reaches the server as addressConfigId.
            var filtered = finder.FilterAddresses(new Address { Id = 12 }, 3, 1, AddressType.Sender, null, new AddressConfig { Id = 5 });
            Assert.Equal(new[] { "K-12-5" }, new List<string>(filtered.Keys));
        }

        [Fact]
        public void LookupTablesAreReadFromTheServer()
        {
            ILookupTableService lookups = new LookupTableServiceWeb();
            Assert.Equal(new[] { "Kostenstellen", "Projekte" }, new List<LookupTable>(lookups.GetLookupTables()).ConvertAll(t => t.InternalName));
            Assert.Equal("Projekte", lookups.GetLookupTable(2).InternalName);
        }

        [Fact]
        public void SenderNumberIsUpdatedOnTheServer()
        {
            // Archive id and sender number arrive joined as A-7=70001.
            new StatisticServiceWeb().UpdateSenderNumber(null, "A-7", "70001");
            Assert.Equal("A-7=70001", _service.SenderNumberOf);
        }
    }
}
