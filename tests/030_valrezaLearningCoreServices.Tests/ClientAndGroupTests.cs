using System.Collections.Generic;
using System.Data;
using Moq;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Addresses.ImportExport;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class ClientAndGroupTests
    {
        // The debitor file of a client holds bare numbers; the address database and the CSV reader are stood in for.
        [Fact]
        public void ADebitorImportPrefixesBareNumbersWithTheDebitorPrefix()
        {
            Modules.Register();
            var table = new DataTable();
            table.Columns.Add("ExternalNumber");
            table.Columns.Add("Name");
            table.Rows.Add("1000", "Muster GmbH");
            table.Rows.Add("D2000", "Beispiel AG");
            var csv = new Mock<ICSVImportExportService>();
            csv.Setup(c => c.ImportDataFromFile(It.IsAny<CSVImportExportSettings>(), It.IsAny<string>())).Returns(table);
            Kernel.Instance.Rebind<ICSVImportExportService>().ToConstant(csv.Object);
            var numbers = new List<string>();
            var addresses = new Mock<IAddressService>();
            addresses.Setup(a => a.IsInAddressRange(It.IsAny<string>(), It.IsAny<AddressConnectionConfiguration>(), It.IsAny<Profile>(), AddressType.Customer)).Returns(true);
            addresses.Setup(a => a.GetSynchronisationResult(It.IsAny<Address>(), It.IsAny<string>(), It.IsAny<AddressConfigMapping>()))
                .Returns((Address address, string number, AddressConfigMapping mapping) => { numbers.Add(number); return new SynchronisationResult { SynchronizationAction = SynchronizationAction.Ignore }; });
            Kernel.Instance.Rebind<IAddressService>().ToConstant(addresses.Object);
            var service = Kernel.Instance.Get<IClientService>();
            service.ImportNeedsUserReaction += (sender, e) => { };
            var config = new AddressConfig { Id = 4, Data = new AddressConnectionConfiguration { CsvImportExportSettings = new CSVImportExportSettings { Scope = DefaultSettingsScope.Debitor } } };

            service.ImportForClient(config, new Client { Id = 1, ProfileId = 1, ExternalNumber = "M1" }, AddressType.Customer, new Profile());

            Assert.Equal(new[] { "D1000", "D2000" }, numbers);
        }

        // The units of work and the group repository are SQL Server's: stood in for.
        [Fact]
        public void AClientPermissionIsStoredOnceAndAnUnsavedGroupKeepsIt()
        {
            Modules.Register();
            var unitOfWork = new Mock<IUnitOfWork>();
            unitOfWork.Setup(u => u.Begin()).Returns(unitOfWork.Object);
            var units = new Mock<IUnitOfWorkFactory>();
            units.Setup(f => f.Create(It.IsAny<UnitOfWorkType>(), It.IsAny<string>())).Returns(unitOfWork.Object);
            Kernel.Instance.Rebind<IUnitOfWorkFactory>().ToConstant(units.Object);
            var groups = new Mock<IGroupLoginRepository>();
            var repositories = new Mock<IRepositoryFactory>();
            repositories.Setup(r => r.Get<IGroupLoginRepository>(It.IsAny<IUnitOfWork>())).Returns(groups.Object);
            Kernel.Instance.Rebind<IRepositoryFactory>().ToConstant(repositories.Object);
            var service = Kernel.Instance.Get<IGroupLoginService>();
            var saved = new UserGroup { Id = 3 };
            var unsaved = new UserGroup();

            // The default groups grant the lookup menu twice per client.
            Assert.True(service.GrantGroupClientPermission(Permissions.MenuItemLookup, saved, 1));
            Assert.False(service.GrantGroupClientPermission(Permissions.MenuItemLookup, saved, 1));
            Assert.True(service.GrantGroupClientPermission(Permissions.MenuItemLookup, unsaved, 1));

            groups.Verify(g => g.GrantGroupClientPermission(Permissions.MenuItemLookup, saved, 1), Times.Once());
            Assert.True(saved.HasClientPermission(1, Permissions.MenuItemLookup));
            Assert.True(unsaved.HasClientPermission(1, Permissions.MenuItemLookup));
        }
    }
}
