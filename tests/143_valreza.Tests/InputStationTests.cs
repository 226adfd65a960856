/*
 * Drives the import workstation directly against a temporary input folder, so that file discovery,
 * OCR pairing, supplier lookup, plug-ins, backup and error handling can be checked without a
 * running workflow. The nested station subclass uses reflection to set the profile and identity
 * the station would otherwise load itself, and it exposes the protected pipeline steps. Prepare
 * takes the run settings, Import chains get, validate, process and validate, and Put sends the
 * resulting state on. Each test gets a fresh folder because the test class is built anew per test,
 * and the constructor binds fake log and client services before any station exists. The last test
 * instead starts the real supervisor host through SupervisorHost.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Stations;
using valreza.Workflow.PostProcessing.Example;
using valreza.Workflow.Services.Stations.Input.Host;
using valreza.Workflow.Stations;
using valreza.Workflow.Services.Stations.Tests;
using Xunit;

namespace valreza.Workflow.Services.Stations.Input.Tests
{
    /// <summary>
    /// The input station on an input folder that the test makes. Its profile and identity, which the
    /// station loads from the database and the supervisor, are given to it as those would.
    /// </summary>
    public partial class InputStationTests : IDisposable
    {
        private class InputStation : WorkstationImportImpl
        {
            public InputStation(Profile profile = null)
            {
                // GetField looks the private field up by name on the declaring base type; if it
                // were renamed, GetField would return null and SetValue would throw. A null
                // profile falls back to one named Standard, which the first test expects as the
                // assigned profile name.
                typeof(WorkstationImportImpl).GetField("_profile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, profile ?? new Profile { Name = "Standard" });
                // _identity is declared on AutomaticWorkstationBase, not on WorkstationImportImpl,
                // so it must be looked up on that type; a workflow id is set so the station has an
                // identity without asking a supervisor.
                typeof(AutomaticWorkstationBase).GetField("_identity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, new WorkstationConfigData { WorkflowId = "1" });
            }

            public bool Prepare(Dictionary<string, string> settings) => PrepareRun(settings);

            public DocumentProcesingState Import()
            {
                // The get step starts from an Ok state with no container and fills one from the
                // input folder; each following step takes the state the previous one returned, so
                // the nesting fixes the order.
                var state = ActionGetDoc(new DocumentProcesingState(CommandOrActionResult.Ok, (DocumentContainer)null));
                return ActionValidateDocBeforPut(ActionProcessDoc(ActionValidateDocAfterGet(state)));
            }

            /// <summary>
            /// Kept apart from Import so a test can check the imported state first and only put it
            /// when it wants to see what happens to the input file.
            /// </summary>
            public DocumentProcesingState Put(DocumentProcesingState state) => ActionPutDoc(state);
        }

        /// <summary>
        /// The GUID makes the folder unique to this test class instance, so tests never see each
        /// other's files; Dispose removes it with everything inside.
        /// </summary>
        private readonly string _input = Path.Combine(Path.GetTempPath(), "h55input" + Guid.NewGuid().ToString("N"));

        public InputStationTests()
        {
            Directory.CreateDirectory(_input);
            ServiceFake<ILogService>.Bind();
            // The fake answers the call named GetClients with a single client of id 3 and every
            // other call with null, which is how the import finds the installation's only client.
            ServiceFake<IClientService>.Bind((name, args) => name == "GetClients" ? new List<Client> { new Client { Id = 3 } } : null);
        }

        public void Dispose()
        {
            Directory.Delete(_input, true);
        }

        private string CreateInputFile(string name, string content)
        {
            var file = Path.Combine(_input, name);
            File.WriteAllText(file, content);
            // the station takes only files that nobody has touched for half a minute
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(-5));
            // Both times are set five minutes back, well past that age, so the file counts as
            // settled at once.
            File.SetLastAccessTime(file, DateTime.Now.AddMinutes(-5));
            return file;
        }

        [Fact]
        public void AFileOfTheInputFolderIsImportedWithItsOcrDataIntoADocumentContainer()
        {
            // a supplier's folder
            Directory.CreateDirectory(Path.Combine(_input, "70001"));
            CreateInputFile(Path.Combine("70001", "Rechnung 4711.tif"), "II*\0 page");
            CreateInputFile(Path.Combine("70001", "Rechnung 4711.ocrXml"), "<!-- Abbyy FineReader -->\r\n<document/>");
            // Its extension is not listed in InputFileTypes, so the station must skip it even
            // though it lies at the top of the folder.
            CreateInputFile("Notiz.txt", "not an input type");
            var station = new InputStation();
            // SearchInSubDirs lets the station reach the supplier folder, WithOCRData makes it
            // pair each input with the ocrXml file of the same base name, and GetSupplierByFolder
            // takes the supplier from the folder name.
            Assert.True(station.Prepare(new Dictionary<string, string> { { "InputLocation", _input }, { "InputFileTypes", "tif;pdf" }, { "WithOCRData", "Y" },
                { "SearchInSubDirs", "Y" }, { "GetSupplierByFolder", "true" } }));

            var state = station.Import();

            Assert.Equal(CommandOrActionResult.Ok, state.CurrentProcessingState);
            var file = state.CurrentDocument.GetFirstDocumentFile();
            Assert.Equal("Rechnung 4711.tif", file.FileName);
            // OriginHint keeps the full source path, while FileName holds only the name.
            Assert.Equal(Path.Combine(_input, "70001", "Rechnung 4711.tif"), file.OriginHint);
            Assert.Equal("II*\0 page", Encoding.UTF8.GetString(file.FileContent));
            Assert.Equal(FileType.TIFF, file.GetFileType());
            // The ocrXml companion is attached to the document file under an OCR type key rather
            // than imported as a second file.
            Assert.True(file.OcrXmlFiles.ContainsKey(OcrType.Abbyy));
            Assert.Equal("Standard", state.CurrentDocument.Header.AssignedProfileName);
            // the only client of the installation
            Assert.Equal(3, state.CurrentDocument.Header.ClientId);
            Assert.NotNull(state.CurrentDocument.GetFieldByInternalName("CreationTime"));
            // The folder name 70001 becomes the supplier reference.
            Assert.Equal("70001", state.CurrentDocument.GetFieldByInternalName("SupplierRefId").Text);
        }

        [Fact]
        public void AnImportedFileIsBackedUpWithTheFilesOfItsNameAndRenamedWithTheSuffix()
        {
            Directory.CreateDirectory(Path.Combine(_input, "70001"));
            var input = CreateInputFile(Path.Combine("70001", "Rechnung 4714.tif"), "II*\0 page");
            CreateInputFile(Path.Combine("70001", "Rechnung 4714.ocrXml"), "<document/>");
            var backup = Path.Combine(_input, "backup");
            var fileInfo = new FileInfo(input);

            // as the station runs the action BackupAndRenameSuffix after putting the document into the workflow
            new BackupHelper(backup, ".ready", new DirectoryInfo(_input)).BackupAndRename(fileInfo, fileInfo.GetRelatedFiles());

            // The backup keeps the path below the input folder, so the 70001 subfolder reappears
            // under backup, and the companion of the same base name is copied along.
            Assert.Equal("II*\0 page", File.ReadAllText(Path.Combine(backup, "70001", "Rechnung 4714.tif")));
            Assert.Equal("<document/>", File.ReadAllText(Path.Combine(backup, "70001", "Rechnung 4714.ocrXml")));
            // The input is renamed by appending the suffix to its full name, giving Rechnung
            // 4714.tif.ready, and the original name no longer exists.
            Assert.True(File.Exists(input + ".ready"));
            Assert.False(File.Exists(input));
        }

        [Fact]
        public void TheFilePlugInThatTheProfileNamesRunsOnTheImportedFile()
        {
            var exportLocation = Directory.CreateDirectory(Path.Combine(_input, "export")).FullName;
            CreateInputFile("Rechnung 4713.tif", "II*\0 page");
            CreateInputFile("Rechnung 4713.welvorio_comp", "<Welvorio/>");
            // The plug-in is named by its assembly-qualified type name, so the station resolves it
            // from that string.
            var profile = new Profile { Name = "Standard", PreInputFileTypeNames = new List<string> { typeof(PreInputFileProcessingExample).AssemblyQualifiedName } };
            // The example plug-in takes its target folder from the profile's export station
            // settings, so this entry decides where the companion file lands.
            profile.WorkflowConfig.StationSettings["export"] = new StationSettings { Settings = { { "ExportLocation", exportLocation } } };
            var station = new InputStation(profile);
            station.Prepare(new Dictionary<string, string> { { "InputLocation", _input }, { "InputFileTypes", "tif" } });

            var state = station.Import();

            Assert.Equal(CommandOrActionResult.Ok, state.CurrentProcessingState);
            // the example plug-in copies the companion file of the input to the export station's folder
            Assert.Equal("<Welvorio/>", File.ReadAllText(Path.Combine(exportLocation, "Rechnung 4713.welvorio_comp")));
        }

        [Fact]
        public void AFileWithoutTheOcrDataItNeedsBecomesAnErrorFileWithItsDetails()
        {
            var input = CreateInputFile("Rechnung 4712.tif", "II*\0 page");
            var station = new InputStation();
            // WithOCRData is Y, but no ocrXml file lies beside the tif, so validation must fail.
            station.Prepare(new Dictionary<string, string> { { "InputLocation", _input }, { "InputFileTypes", "tif" }, { "WithOCRData", "Y" } });

            // Put receives the failed state, and it is Put that moves the input aside and writes
            // the details.
            var state = station.Put(station.Import());

            // A missing OCR companion is reported as FieldMissing rather than as a general error.
            Assert.Equal(CommandOrActionResult.FieldMissing, state.CurrentProcessingState);
            Assert.False(File.Exists(input));
            // The input gets .err appended, and a .detailErr file beside it carries the document
            // id held by the failed state.
            Assert.True(File.Exists(input + ".err"));
            Assert.Contains("DocumentId: " + state.CurrentDocument.Header.DocumentId, File.ReadAllText(input + ".detailErr"));
        }

        [Fact]
        public void TheInputServiceStationGivesUpWhenItsSupervisorCannotReachTheDatabase()
        {
            // The host runs with a learning database it cannot reach; the callback gets the port
            // the host listens on.
            SupervisorHost.Run(port =>
            {
                // as the service's start wires its station
                var station = new InputStationService().WorkStation;
                // The service must create the plain import station, not a subclass.
                Assert.IsType<WorkstationImportImpl>(station);
                // Points the station at the supervisor on the port the host was started with.
                station.DocumentManager = new SupervisorProxyImpl("127.0.0.1", port, false);

                // the supervisor's connection check runs out of time (30 s) at the database
                var watch = Stopwatch.StartNew();
                Assert.False(station.InitializeWithRetry(1));
                // The lower bound of 31 s shows that the station waited out the whole database
                // timeout rather than failing early; the upper bound keeps a hang from passing.
                Assert.InRange(watch.Elapsed.TotalSeconds, 31, 60);
                // Identity stays null when initialisation fails.
                Assert.Null(station.Identity);
            });
        }
    }
}
