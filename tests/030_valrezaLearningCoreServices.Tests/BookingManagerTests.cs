using System.Linq;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class BookingManagerTests
    {
        [Fact]
        public void TheBookingManagerBooksOneRowPerTaxRateFromTheSafeTotals()
        {
            Modules.Register();
            // Fields, value lists and clients are in SQL Server.
            var fields = new Mock<IFieldService>();
            var known = new System.Collections.Generic.Dictionary<string, Field>();
            fields.Setup(f => f.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => known.TryGetValue(name, out var field) ? field
                : known[name] = new Field(known.Count + 1) { Name = name, InternalName = name, ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueListIds = { 1 } });
            fields.Setup(f => f.GetField(It.IsAny<int>())).Returns((int id) => known.Values.FirstOrDefault(f => f.Id == id));
            Kernel.Instance.Rebind<IFieldService>().ToConstant(fields.Object);
            var valueLists = new Mock<IValueListService>();
            valueLists.Setup(v => v.CreateDatabaseSearchCache(It.IsAny<int>(), It.IsAny<bool>())).Returns(new Mock<IDatabaseSearchCache>().Object);
            Kernel.Instance.Rebind<IValueListService>().ToConstant(valueLists.Object);
            var clients = new Mock<IClientService>();
            clients.Setup(c => c.Get(1)).Returns(new valreza.Learning.Domain.Entities.Addresses.Clients.Client { ExternalNumber = "1000" });
            Kernel.Instance.Rebind<IClientService>().ToConstant(clients.Object);
            Kernel.Instance.Rebind<ILogService>().ToConstant(new Mock<ILogService>().Object);
            var document = new RecognitionDocument { ClientId = 1 };
            foreach (var (name, value) in new[] { ("Gross", 172.50m), ("NetTotal", 150m), ("VatTotal", 22.50m), ("Net", 100m), ("VAT", 19m), ("Net2", 50m), ("VAT2", 3.50m) })
                document.Results[name] = new RecognitionResult { FieldName = name, Text = value.ToString(), InternalValue = value, Validity = ValidityContainer.SafeByCalculation };
            var profile = new Profile { DisplayName = "Main" };
            var programmability = new BookingProgrammability();
            programmability.Initialize(document);
            var table = new LineItemDataTable("AccountingTable", 1) { InternalName = "AccountingTable" };
            foreach (var column in new[] { "PostingNet", "PostingGross" })
                table.Columns.Add(column, column, new string[0], 0);

            var filled = new BookingManager(programmability, 1, profile).CheckToFillBookingTable(1, new Doctype(), table, ValidityContainer.SafeByCalculation, profile);

            Assert.True(filled);
            Assert.Equal(new decimal?[] { 100m, 50m }, table.Select(r => r.GetOrCreateCell("PostingNet").InternalValue as decimal?).ToArray());
            Assert.Equal(new decimal?[] { 119m, 53.50m }, table.Select(r => r.GetOrCreateCell("PostingGross").InternalValue as decimal?).ToArray());
        }
    }
}
