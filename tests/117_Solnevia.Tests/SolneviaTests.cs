/*
 * Tests three Solnevia plug-ins: the scan monitor that moves finished scans into the input folder,
 * the D3 export, and the post-recognition step that cleans order and delivery-note numbers. Each
 * plug-in is created by its type name, the same way the stations create it. The services a plug-in
 * resolves are replaced first, through ServiceFake.Bind, with proxies whose answers come from one
 * lambda per test. Because those proxies sit in the one shared kernel, every test binds what it
 * needs before it calls Process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace Solnevia.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its argument array; when it is null, every call
        /// gets the default result.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer = null) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer?.Invoke(call.MethodName, call.Args);
            // A null cannot stand for a value-type result, so a default instance takes its place;
            // for example, a method returning int gets 0 and one returning bool gets false.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out or ref arguments are passed back, so out parameters of faked methods stay
            // unset.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Rebind replaces any earlier binding for T with one constant proxy, so all later
        /// resolutions of T share this fake until another test binds T again.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null)
        {
            Kernel.Instance.Rebind<T>().ToConstant(new ServiceFake<T>(answer).Service);
        }
    }

    public class SolneviaTests
    {
        // The stations create the plug-ins by the type name that the profile stores, through 030's AssemblyService.
        private static T Create<T>(string typeName)
        {
            return new AssemblyService().GetInterfaceObject<T>(typeName);
        }

        private static string NewDirectory()
        {
            // The "N" format gives 32 hex digits without hyphens, so every call makes a new, empty
            // folder.
            var directory = Path.Combine(Path.GetTempPath(), "117_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static void WriteScan(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "%PDF-1.4 scan");
            // The time is moved five minutes back so the monitor treats the file as finished; the
            // next test leaves a file at its current time and expects it to stay put.
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-5));
            File.SetLastAccessTime(path, DateTime.Now.AddMinutes(-5));
        }

        [Fact]
        public void ScanMonitorMovesScansIntoTheInputFolderOfTheirScanFolder()
        {
            var scans = NewDirectory();
            var input = NewDirectory();
            WriteScan(Path.Combine(scans, "Bau", "4711.pdf"));
            WriteScan(Path.Combine(scans, "Bau", "JP4712.pdf"));
            var profile = new Profile();
            // The monitor reads the folder to scan from this profile setting, while the folder to
            // fill is passed to Process.
            profile.CustomSettings[ProfileCustomSettingConstants.ImportBatchDirectory] = scans;

            Create<IPreInputBatchProcessing>("Solnevia.SolneviaScanMonitorBatch, Solnevia").Process(input, profile);

            Assert.True(File.Exists(Path.Combine(input, "Bau", "4711.pdf")));
            // The test expects the leading "JP" to be dropped from the name, and the "Bau"
            // subfolder to be kept below the input folder.
            Assert.True(File.Exists(Path.Combine(input, "Bau", "4712.pdf")));
            // All files must have left the scan folder; empty subfolders may remain, since only
            // files are counted.
            Assert.Empty(Directory.GetFiles(scans, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void ScanMonitorLeavesScansThatAreStillBeingWritten()
        {
            var scans = NewDirectory();
            var input = NewDirectory();
            var fresh = Path.Combine(scans, "Bau", "4711.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(fresh));
            File.WriteAllText(fresh, "%PDF-1.4 scan");
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.ImportBatchDirectory] = scans;

            Create<IPreInputBatchProcessing>("Solnevia.SolneviaScanMonitorBatch, Solnevia").Process(input, profile);

            Assert.True(File.Exists(fresh));
            // Nothing has been moved, so the input folder holds no file at any depth.
            Assert.Empty(Directory.GetFiles(input, "*", SearchOption.AllDirectories));
        }

        private static DocumentContainer Invoice(string barcode)
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            // Client 3 is the only one the faked IClientService answers, with external number
            // 4711, which prefixes every exported file name.
            container.Header.ClientId = 3;
            container.DocumentFiles.Add(new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test")));
            // The test expects barcode "PV123" to go to PROV and "RE9" to go to RGEK.
            container.GetOrCreateDocumentField("Barcode", "Barcode").Set(barcode);
            return container;
        }

        [Fact]
        public void D3ExportWritesProvisionsToProvAndOthersToRgekNamedByClientAndBarcode()
        {
            var logged = new List<string>();
            // Keeps the second argument of each Insert call on the log service; other calls return
            // null.
            ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert") logged.Add((string)a[1]); return null; });
            // Equals compares the boxed argument with 3 by value, so only Get(3) returns a client.
            ServiceFake<IClientService>.Bind((m, a) => m == "Get" && Equals(a[0], 3) ? new Client { Id = 3, ExternalNumber = "4711" } : null);
            var export = NewDirectory();

            Create<IPreExportFileProcessing>("Solnevia.SolneviaExportToD3, Solnevia").Process(export, new Profile(), Invoice("PV123"), out var skipProvision);
            Create<IPreExportFileProcessing>("Solnevia.SolneviaExportToD3, Solnevia").Process(export, new Profile(), Invoice("RE9"), out var skipInvoice);

            // Both calls must set their out flag to true.
            Assert.True(skipProvision && skipInvoice);
            Assert.Equal("%PDF-1.4 test", File.ReadAllText(Path.Combine(export, "PROV", "4711_PV123.pdf")));
            Assert.True(File.Exists(Path.Combine(export, "RGEK", "4711_RE9.pdf")));
            // The provision is also expected as a second copy, under the same name, in
            // SimpleFileExport.
            Assert.True(File.Exists(Path.Combine(export, "SimpleFileExport", "4711_PV123.pdf")));
        }

        [Fact]
        public void PostRecognitionCutsOrderAndDeliveryNoteNumbersAndTakesTheirValueListRows()
        {
            var orderList = new valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList(7) { Name = "Bestellungen" };
            var orderNo = new Field { Id = 1, Name = "Bestellnummer", InternalName = "OrderNo", ValueLists = new List<valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList> { orderList } };
            var deliveryNote = new Field { Id = 2, Name = "Lieferschein", InternalName = "DeliveryNoteNumber" };
            var listed = new ValueRow("Bestellungen", "4500", 3);
            // Returns the listed row only for key "4500" and a dummy row for any other key, so the
            // assertions below show which cut text was looked up.
            var cache = new ServiceFake<IDatabaseSearchCacheList>((m, a) =>
                m == "GetEntryByKeyOrCreateDummy" ? ((string)a[0] == "4500" ? listed : ValueRow.CreateDummy((string)a[0])) : null).Service;
            ServiceFake<ILogService>.Bind();
            ServiceFake<IClientService>.Bind();
            // The plug-in finds both fields by internal name; any other name gets null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" ? ((string)a[0] == "OrderNo" ? orderNo : (string)a[0] == "DeliveryNoteNumber" ? deliveryNote : null) : null);
            // The order field's value list is searched through this cache.
            ServiceFake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? cache : null);
            var document = new RecognitionDocument { ClientId = 3 };
            // "(4500/10)" should become "4500": the brackets and the part after the slash are
            // removed.
            document.AddPossibleResult(new RecognitionResult { FieldId = 1, Text = "(4500/10)" });
            // "LS-88/9." should become "LS-88/9": only the trailing period goes and the slash
            // stays.
            document.AddPossibleResult(new RecognitionResult { FieldId = 2, Text = "LS-88/9." });
            var table = new LineItemDataTable("Positionen", 1);
            table.Columns.Add("Bestellnr", "OrderNo", null, 1);
            table.Rows.Add(new LineItemDataRow());
            // The trailing space and "/20" should both be cut from the line-item cell, leaving
            // "4500".
            table.Rows[0].GetOrCreateCell("Bestellnr").Text = "4500/20 ";
            document.PossibleDataTables[1] = new List<LineItemDataTable> { table };

            Create<IPostRecognition>("Solnevia.SolneviaPostRecognition, Solnevia").Process(new RecognitionContainer(document));

            var order = document.GetPossibleResults(orderNo).Single();
            Assert.Equal("4500", order.Text);
            // The result must hold the very row the cache returned for "4500", not a dummy.
            Assert.Same(listed, order.InternalValue);
            Assert.Equal("LS-88/9", document.GetPossibleResults(deliveryNote).Single().Text);
            Assert.Equal("4500", table.Rows[0].GetOrCreateCell("Bestellnr").Text);
        }
    }
}
