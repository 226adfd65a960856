using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Moq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Workflow.Services.AddressService.Host;
using valreza.Workflow.Services.WebConnection.Host;
using Xunit;

namespace valreza.Workflow.Services.WebConnection.Host.Tests
{
    public class WebConnectionHostTests
    {
        /// <summary>
        /// Before the service opens, the host loads the search cache of every value list and the
        /// sender and receiver address caches that are configured, for every profile and client
        /// (the learning services stand for the SQL Server tables here).
        /// </summary>
        [Fact]
        public void TheCachesOfEveryProfileAndClientAreLoadedBeforeTheServiceOpens()
        {
            var clients = new Mock<IClientService>();
            clients.Setup(c => c.GetClients()).Returns(new List<Client> { new Client { Id = 1, Name = "A" }, new Client { Id = 2, Name = "B" } });
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetAllActiveProfiles()).Returns(new List<Profile> { new Profile { Id = 10 }, new Profile { Id = 20 } });
            var valueList = new Mock<IValueList>();
            valueList.Setup(v => v.Id).Returns(5);
            var valueLists = new Mock<IValueListService>();
            valueLists.Setup(v => v.GetValueLists()).Returns(new List<IValueList> { valueList.Object });
            var addresses = new Mock<IAddressService>();
            // Only client 2 has a sender configuration, in profile 20.
            addresses.Setup(a => a.GetAddressConfig(2, 20, AddressType.Sender)).Returns(new AddressConfig { Id = 7 });
            IoC_Kernel.Kernel.Instance.Rebind<IClientService>().ToConstant(clients.Object);
            IoC_Kernel.Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            IoC_Kernel.Kernel.Instance.Rebind<IValueListService>().ToConstant(valueLists.Object);
            IoC_Kernel.Kernel.Instance.Rebind<IAddressService>().ToConstant(addresses.Object);

            WebConnectionCacheLoader.InitializeCache();

            valueLists.Verify(v => v.CreateDatabaseSearchCache(5, false), Times.Exactly(4));
            addresses.Verify(a => a.GetAddressConfig(It.IsAny<int>(), It.IsAny<int>(), AddressType.Receiver), Times.Exactly(4));
            addresses.Verify(a => a.GetDatabaseSearchCacheForAddressConfig(7, AddressType.Sender, 2, true, 20), Times.Once);
            addresses.Verify(a => a.GetDatabaseSearchCacheForAddressConfig(It.IsAny<int>(), It.IsAny<AddressType>(), It.IsAny<int>(), It.IsAny<bool>(), It.IsAny<int>()), Times.Once);
        }

        /// <summary>
        /// The service's start sets up the learning database before the caches and the service:
        /// with no SQL Server it fails there, and nothing answers on its port.
        /// </summary>
        [Fact]
        public void TheStartEndsAtTheDatabaseConnectionBeforeTheServiceOpens()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (var service = new WebConnectionHostService())
            {
                Assert.ThrowsAny<Exception>(() => service.StartAsConsole(new[] { "/debugconsole", "/Workflow=127.0.0.1", "/Port=" + port }));
                using (var client = new TcpClient())
                    Assert.ThrowsAny<SocketException>(() => client.Connect(IPAddress.Loopback, port));
                service.StopFromConsole();
            }
        }
    }
}
