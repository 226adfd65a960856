/*
 * Tests three parts of the export station: the CSV export built by ExportFactory, one cycle of
 * WorkStationExportImpl over the active profiles, and the station's start-up against a supervisor
 * it cannot use. Service interfaces are bound to fakes in the shared IoC kernel at the start of
 * each test. Files go to temp folders that are deleted in finally blocks. The CSV test calls the
 * export once per container with the same location and index file name, so the second call extends
 * the index rather than starting a new one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Services.Stations.Export.Host;
using valreza.Workflow.Stations;
using valreza.Workflow.Services.Stations.Tests;
using Xunit;

namespace valreza.Workflow.Services.Stations.Export.Tests
{
    public class ExportStationTests
    {
        /// <summary>
        /// Builds a container with a fresh document id, one three-byte document file under the
        /// given name, and a single InvoiceNumber field holding the given text.
        /// </summary>
        private static DocumentContainer CreateContainer(string fileName, string invoiceNumber)
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.CreateDocumentFile(fileName, new byte[] { 1, 2, 3 }, fileName, Guid.Empty);
            container.AddResult("InvoiceNumber", new DocumentField { FieldName = "InvoiceNumber", InternalFieldName = "InvoiceNumber", Text = invoiceNumber });
            return container;
        }

        [Fact]
        public void TheBuiltInExportWritesEachDocumentBesideOneIndexFileWithTheFieldNamesFirst()
        {
            ServiceFake<IClientService>.Bind();
            ServiceFake<IProfileService>.Bind();
            var location = Path.Combine(Path.GetTempPath(), "h55export" + Guid.NewGuid().ToString("N"));
            try
            {
                // as the station exports with ExportDataFormat "Csv", "SingleIndexProDir" and "FieldNamesInFirstLine"
                var fields = new List<string> { "InvoiceNumber", "Dokumenttyp" };
                // Each container gets a new export from the factory, yet both write one index
                // file, so the header appears once and each call adds one row.
                foreach (var container in new[] { CreateContainer("4711.pdf", "RE-1"), CreateContainer("4712.pdf", "RE-2") })
                {
                    // With FirstLineContainsNames set, the header line is the field names followed
                    // by a PathToImage column, as the first asserted line shows.
                    var export = new ExportFactory { FirstLineContainsNames = true }.CreateExport(ExportDataFormat.Csv);
                    export.Export(container, new Profile { Name = "Standard" }, fields, location, "index.txt", false, false);
                }

                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(location, "4712.pdf")));
                // Neither container has a Dokumenttyp result, so that column stays empty between
                // two semicolons. The last column holds the document file name, such as 4711.pdf.
                Assert.Equal(new[] { "InvoiceNumber;Dokumenttyp;PathToImage", "RE-1;;4711.pdf", "RE-2;;4712.pdf" },
                    File.ReadAllLines(Path.Combine(location, "index.txt")));
            }
            finally
            {
                if (Directory.Exists(location)) Directory.Delete(location, true);
            }
        }

        [Fact]
        public void EachCycleRunsTheMainRunPlugInsOfTheActiveProfilesAndThenStopsAtTheLicenceCheck()
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IValueMappingService>.Bind();
            ServiceFake<IMaintenanceService>.Bind();
            var directory = Path.Combine(Path.GetTempPath(), "h55mainrun" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                var indexFile = Path.Combine(directory, "4711.dms");
                File.WriteAllText(indexFile, "Rechnungsnummer=RE-4711\r\n");
                File.WriteAllText(Path.Combine(directory, "4711.pdf"), "%PDF-1.4 test");
                File.SetLastAccessTime(indexFile, DateTime.Now.AddMinutes(-5));
                // The main-run plug-in is named by its assembly-qualified type name in the
                // profile; the station loads it from there.
                var profile = new Profile { Name = "Standard", ExportMainRunTypeNames = new List<string> { "PrinoZo.NetixToNScaleConverter, PrinoZo" } };
                // The source directory and extension settings point the plug-in at the .dms files
                // of this temp folder.
                profile.CustomSettings["NetixToNScaleConverterSourceDirectory"] = directory;
                profile.CustomSettings["NetixToNScaleConverterSourceExtension"] = "dms";
                profile.CustomSettings[ProfileCustomSettingConstants.NORNETIX_XTCON_MANUAL_EXPORT] = "true";
                // The fake hands back the one profile both as the only active profile and as the
                // default profile, and null for every other call.
                ServiceFake<IProfileService>.Bind((name, args) => name == "GetAllActiveProfiles" ? new List<Profile> { profile } : name == "GetDefaultProfile" ? profile : null);

                // By the time RunOnce returns LicenseExpired, the profile's plug-ins have already
                // run, so the converted file exists even though no document was taken.
                var result = new WorkStationExportImpl().RunOnce();

                // the profile's plug-in converted the index file of its folder
                Assert.True(File.Exists(Path.Combine(directory, "Exported", "4711.exported")));
                // the licence is checked in the learning database, which is not on this machine: no document is taken
                Assert.Equal(CommandOrActionResult.LicenseExpired, result);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void TheExportServiceStationGivesUpWhenItsSupervisorCannotReachTheDatabase()
        {
            // Run hands the delegate the port of a supervisor to connect to.
            SupervisorHost.Run(port =>
            {
                // as the service's start wires its station
                var station = new ExportStationService().WorkStation;
                Assert.IsType<WorkStationExportImpl>(station);
                // The station reaches that supervisor through a proxy on the loopback address.
                station.DocumentManager = new SupervisorProxyImpl("127.0.0.1", port, false);

                // the supervisor's connection check runs out of time (30 s) at the database
                var watch = Stopwatch.StartNew();
                // With a single attempt allowed, the station gives up once the supervisor's
                // database check fails and returns false.
                Assert.False(station.InitializeWithRetry(1));
                // The lower bound of 31 seconds shows the wait came from the 30-second timeout and
                // not from an early refusal; 60 leaves room for a slow machine.
                Assert.InRange(watch.Elapsed.TotalSeconds, 31, 60);
                // A failed start leaves the station without an identity.
                Assert.Null(station.Identity);
            });
        }
    }
}
