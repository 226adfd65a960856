using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class OcrFileAndOrganizationTests
    {
        [Fact]
        public void AStoredMultipageReadsBackWithItsWords()
        {
            Modules.Register();
            var learningDatabase = new Mock<IDBConnectionFactory>();
            learningDatabase.Setup(f => f.Create()).Returns(new Mock<IDBConnection>().Object);
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(learningDatabase.Object);
            // The OCR table is in SQL Server: the repository keeps the stored bytes.
            byte[] stored = null;
            var repository = new Mock<IOcrFileRepository>();
            repository.Setup(r => r.Insert("A-1", It.IsAny<byte[]>(), OcrType.InternalOcrFormat)).Callback((string id, byte[] data, OcrType type) => stored = data);
            repository.Setup(r => r.Load("A-1", OcrType.InternalOcrFormat)).Returns(() => stored);
            Kernel.Instance.Rebind<IOcrFileRepository>().ToConstant(repository.Object);
            var reader = new MultiPageResultReader();
            reader.AddPages(new MemoryStream(Encoding.UTF8.GetBytes("<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"scan.tif\" /><pages>\n<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"100\" t=\"100\" r=\"300\" b=\"140\">Rechnung</wd><wd l=\"320\" t=\"100\" r=\"400\" b=\"140\">4711</wd>\n</page></pages></document>")), 0);
            var service = Kernel.Instance.Get<IOcrFileService>();

            service.SaveMultipage("A-1", reader);
            var again = service.GetMultipage("A-1", OcrType.InternalOcrFormat);

            Assert.Equal(new[] { "Rechnung", "4711" }, again.OcrPages.Single().Words.Select(w => w.Text));
        }

        [Fact]
        public void PersonalAccountsOfOneTypeEachSyncToTheirOwnReceiver()
        {
            Modules.Register();
            // The personal accounts: the number is the key, the type column holds the creditor prefix.
            var accounts = new ValueList(1) { InternalName = "PersonalAccount_ValueList", Columns = new List<ValueListColumn>(), ValueListDescription = new ValueListDescription() };
            accounts.Columns.Add(new ValueListColumn { ColumnName = "Number", ColIndex = 0 });
            accounts.Columns.Add(new ValueListColumn { ColumnName = "AddressType", ColIndex = 1 });
            accounts.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Number", ValueListColumnType = ValueListColumnType.Key });
            accounts.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "AddressType", ValueListColumnType = ValueListColumnType.OrganizationvalreZaType });
            var receivers = new ValueList(2) { InternalName = "ReceiverOrganizationvalreZa3_ValueList", Columns = new List<ValueListColumn>(), ValueListDescription = new ValueListDescription() };
            receivers.Columns.Add(new ValueListColumn { ColumnName = "ReceiverOrganizationalUnit3", ColIndex = 0 });
            receivers.Columns.Add(new ValueListColumn { ColumnName = "OriginKey", ColIndex = 1 });
            // The receivers are in SQL Server: the search cache finds none of them yet.
            var valueLists = new Mock<IValueListService>();
            valueLists.Setup(v => v.GetValueListByName("PersonalAccount", It.IsAny<bool>())).Returns(accounts);
            valueLists.Setup(v => v.GetValueListByName("ReceiverOrganizationvalreZa3", It.IsAny<bool>())).Returns(receivers);
            valueLists.Setup(v => v.CreateDatabaseSearchCache(receivers, false)).Returns(new Mock<IDatabaseSearchCache>().Object);
            Kernel.Instance.Rebind<IValueListService>().ToConstant(valueLists.Object);
            var profile = new Profile();
            profile.SetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Receiver_OrganizationvalreZaAddressTypes, new[] { "K" });
            var rows = new List<ValueListRow>();
            foreach (var number in new[] { "K1000", "K2000" })
                rows.Add(new ValueListRow { ClientId = 1, State = ValueListElementDataState.Added, Values = { [0] = number, [1] = "K" } });

            Kernel.Instance.Get<IOrganizationvalreZaSyncService>().UpdateAdresseesForRecognition(profile, new Field(5) { InternalName = "PersonalAccount" }, accounts, rows);

            // Each account is looked up and recorded under its own number.
            Assert.Equal(new[] { "K1000", "K2000" }, receivers.RowsForDb.Select(r => r.Values[1]));
        }
    }
}
