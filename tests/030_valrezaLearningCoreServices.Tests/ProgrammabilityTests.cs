using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class ProgrammabilityTests
    {
        [Fact]
        public void ProgrammabilityTakesTheClientOfEachDocumentItIsInitializedWith()
        {
            Modules.Register();
            // Clients are in SQL Server.
            var clients = new Mock<IClientService>();
            clients.Setup(c => c.Get(1)).Returns(new Client { ExternalNumber = "1000" });
            clients.Setup(c => c.Get(2)).Returns(new Client { ExternalNumber = "2000" });
            Kernel.Instance.Rebind<IClientService>().ToConstant(clients.Object);
            Kernel.Instance.Rebind<ILogService>().ToConstant(new Mock<ILogService>().Object);
            var programmability = new BookingProgrammability();
            programmability.Initialize(new RecognitionDocument { ClientId = 1 });

            programmability.Initialize(new RecognitionDocument { ClientId = 2 });

            Assert.Equal(2, programmability.ClientId);
            Assert.Equal("2000", programmability.ExternalClientNumber);
        }
    }
}
