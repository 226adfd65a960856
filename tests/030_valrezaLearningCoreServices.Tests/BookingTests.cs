using System.Linq;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.Booking;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class BookingTests
    {
        private static DocumentField Total(string internalName, decimal value)
        {
            var field = new DocumentField(1, internalName, internalName);
            field.Set(value.ToString(), value);
            return field;
        }

        [Fact]
        public void TheMissingCentOfTheBookingTableGoesIntoOneGrossCell()
        {
            var fields = new Mock<IFieldService>();
            fields.Setup(f => f.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => new Field { Name = name, InternalName = name });
            Kernel.Instance.Rebind<IFieldService>().ToConstant(fields.Object);
            var document = new Mock<IGetFieldResult>();
            document.Setup(d => d.GetFinalResult("Gross")).Returns(Total("Gross", 100.00m));
            document.Setup(d => d.GetFinalResult("NetTotal")).Returns(Total("NetTotal", 84.03m));
            var table = new LineItemDataTable("AccountingTable", 1) { InternalName = "AccountingTable" };
            foreach (var column in new[] { "PostingGross", "PostingNet" })
                table.Columns.Add(column, column, new string[0], 0);
            for (int i = 0; i < 3; i++)
            {
                var row = table.CreateNewRow();
                row.AddDataCell("PostingGross", "33.33", 33.33m);
                row.AddDataCell("PostingNet", "28.01", 28.01m);
            }
            var solver = new CentDifferenceSolverIGetFieldResult(document.Object);

            Assert.True(solver.SolveDifference(table, 1.0m));
            Assert.Equal(100.00m, table.GetColumnAmount("PostingGross"));
            // A gap above the limit is reported, not booked.
            document.Setup(d => d.GetFinalResult("Gross")).Returns(Total("Gross", 110.00m));
            Assert.False(solver.SolveDifference(table, 1.0m));
            Assert.Equal(100.00m, table.GetColumnAmount("PostingGross"));
        }
    
        [Fact]
        public void AClientsOwnTaxRatesReplaceTheProfilesDefaults()
        {
            Modules.Register();
            var clients = new Mock<IClientService>();
            clients.Setup(c => c.Get(5)).Returns(new Client { ExternalNumber = "AT01" });
            Kernel.Instance.Rebind<IClientService>().ToConstant(clients.Object);
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BaseTaxRate1 + "_AT01", 20m);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BaseTaxRate2 + "_AT01", 10m);
            var taxRates = Kernel.Instance.Get<ITaxRateService>();

            // The German rates come with their alternatives (16 and 5).
            Assert.Equal(new decimal?[] { 19m, 16m, 7m, 5m, 0m }, taxRates.GetTaxRates(profile, 0));
            Assert.Equal(new decimal?[] { 20m, 10m, 0m }, taxRates.GetTaxRates(profile, 5));
        }

        // A credit note: total and table are negative, and the missing cent takes the table's sign.
        [Fact]
        public void TheMissingCentOfACreditNoteTakesItsSign()
        {
            var fields = new Mock<IFieldService>();
            fields.Setup(f => f.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => new Field { Name = name, InternalName = name });
            Kernel.Instance.Rebind<IFieldService>().ToConstant(fields.Object);
            var document = new Mock<IGetFieldResult>();
            document.Setup(d => d.GetFinalResult("Gross")).Returns(Total("Gross", -100.00m));
            document.Setup(d => d.GetFinalResult("NetTotal")).Returns(Total("NetTotal", -84.03m));
            var table = new LineItemDataTable("AccountingTable", 1) { InternalName = "AccountingTable" };
            foreach (var column in new[] { "PostingGross", "PostingNet" })
                table.Columns.Add(column, column, new string[0], 0);
            for (int i = 0; i < 3; i++)
            {
                var row = table.CreateNewRow();
                row.AddDataCell("PostingGross", "-33.33", -33.33m);
                row.AddDataCell("PostingNet", "-28.01", -28.01m);
            }

            Assert.True(new CentDifferenceSolverIGetFieldResult(document.Object).SolveDifference(table, 1.0m));
            Assert.Equal(-100.00m, table.GetColumnAmount("PostingGross"));
        }
    }
}
