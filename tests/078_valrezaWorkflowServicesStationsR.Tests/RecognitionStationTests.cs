using System;
using System.Diagnostics;
using System.Text;
using Ninject;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Enums;
using valreza.Data;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Stations;
using valreza.Workflow.Services.Stations.Tests;
using valreza.Workflow.Stations;
using Xunit;
using Kernel = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.Workflow.Services.Stations.Recognition.Tests
{
    /// <summary>The recognition station with its steps open to the test.</summary>
    public class RecognitionStation : WorkstationRecognitionImpl
    {
        public DocumentProcesingState ValidateAfterGet(DocumentProcesingState state) => ActionValidateDocAfterGet(state);
        public DocumentProcesingState Process(DocumentProcesingState state) => ActionProcessDoc(state);
    }

    public class RecognitionStationTests
    {
        private const string ClosedSqlServer = "Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2";

        /// <summary>
        /// A document with the OCR XML of its image, as the OCR station leaves it, passes the check after opening and
        /// goes to the recognition of 106: the station sets up the recognition manager on its connection, which stops
        /// at the learning database (a closed port), so the document ends in Error (to be invalidated). A document
        /// without OCR result fails the check.
        /// </summary>
        [Fact]
        public void TheDocumentGoesToTheRecognitionManagerWhichStopsAtTheLearningDatabase()
        {
            var station = new RecognitionStation();
            Kernel.Instance.Get<IDBConnectionFactory>().Setup(ClosedSqlServer);
            var file = new DocumentContainerFile("A1.tif", new byte[] { 1 });
            file.WriteFileType(FileType.TIFF);
            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            document.Header.AssignedProfileName = "Default";
            document.DocumentFiles.Add(file);

            var withoutOcr = station.ValidateAfterGet(new DocumentProcesingState(CommandOrActionResult.Success, document));
            Assert.Equal(CommandOrActionResult.Invalid, withoutOcr.CurrentProcessingState);

            file.OcrXmlFiles[OcrType.Nuance] = Encoding.UTF8.GetBytes(
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"A1.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"300\" r=\"800\" b=\"340\">Rechnung</wd>\n" +
                "</page></pages></document>");
            var state = station.ValidateAfterGet(new DocumentProcesingState(CommandOrActionResult.Success, document));
            Assert.Equal(CommandOrActionResult.Success, state.CurrentProcessingState);

            var exception = Record.Exception(() => state = station.Process(state));

            Assert.Equal(CommandOrActionResult.Error, state.CurrentProcessingState);
            Assert.Equal("Can not initialize recognition manager.", Assert.IsType<OperationCanceledException>(state.LastError).Message);
            Assert.Null(exception?.ToString());
        }

        /// <summary>
        /// The recognition station against the supervisor's host program on 127.0.0.1, whose learning database is on
        /// a closed port: its connection check gets no answer (30 s) and the station gives up without initialising.
        /// </summary>
        [Fact]
        public void TheStationGivesUpWhenTheSupervisorCannotReachItsDatabase()
        {
            SupervisorHost.Run(port =>
            {
                var station = new WorkstationRecognitionImpl { DocumentManager = new SupervisorProxyImpl("127.0.0.1", port, false) };

                var watch = Stopwatch.StartNew();
                Assert.False(station.InitializeWithRetry(1));
                Assert.InRange(watch.Elapsed.TotalSeconds, 30, 90);
                Assert.Null(station.Identity);
            });
        }
    }
}
