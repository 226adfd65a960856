using System;
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

// The tests bind the log service in the shared kernel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Pelvotor.Tests
{
    public class PhoneGroupsAndWriteFailureTests
    {
        private static void Export(string directory, out bool skipNormalExport)
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new NullService<ILogService>().Service);
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            var table = new LineItemDataTable("AccountingTable", 1);
            foreach (var column in new[] { "UserDefined8", "UserDefined1", "TotalPrice" })
                table.Columns.Add(column, column, new string[0], 0);
            foreach (var (product, phone, price) in new[] { ("Grundgebühr", "0171 111", "10,00"), ("Datenpässe LG. 1", "0171 222", "5,00") })
            {
                var row = table.CreateNewRow();
                row.AddDataCell("UserDefined8", product, product);
                row.AddDataCell("UserDefined1", phone, phone);
                row.AddDataCell("TotalPrice", price, price);
            }
            doc.LineItemData.Add(1, table);

            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Pelvotor.PreExportFileProcessing, Pelvotor").Process(directory, new Profile(), doc, out skipNormalExport);
        }

        [Fact]
        public void EachServiceFeeGoesToItsOwnPhoneNumberAndTheNormalExportIsSkipped()
        {
            var directory = Path.Combine(Path.GetTempPath(), "163_" + Guid.NewGuid().ToString("N"));

            Export(directory, out bool skipNormalExport);

            Assert.True(skipNormalExport);
            var lines = File.ReadAllLines(Directory.GetFiles(directory, "*.csv").Single());
            Assert.StartsWith("0171111;10,00;", lines[0]);
            Assert.DoesNotContain("5,00", lines[0]);
            Assert.StartsWith("0171222;", lines[1]);
            Assert.Contains(";5,00", lines[1]);
        }

        [Fact]
        public void ExportFailsWhenTheCsvCannotBeWritten()
        {
            var notADirectory = Path.GetTempFileName();

            Assert.ThrowsAny<IOException>(() => Export(notADirectory, out _));
        }
    }
}
