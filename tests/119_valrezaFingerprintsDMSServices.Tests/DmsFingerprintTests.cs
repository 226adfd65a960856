/*
 * Tests DMS fingerprint recognition and storage. The constructor binds real recognition, cache and
 * repository services on the shared kernel, plus a fake field service. A "Rechnung" fingerprint is
 * built from the OCR of a written letter and matched against a two-page document. The test then
 * checks the result field, the page marks and the reset. The storage test points the unit of work
 * at a loopback port where nothing listens, to show that Insert opens a database connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Fingerprints.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VectorFingerprints.Services.Tests;
using Xunit;

namespace valreza.Fingerprints.DMS.Services.Tests
{
    /// <summary>
    /// Answers the calls of a service interface with the given function.
    /// </summary>
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// The transparent proxy cast to T, ready to bind or pass on.
        /// </summary>
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // Returns the delegate's answer as it is, with no out arguments.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class DmsFingerprintTests
    {
        /// <summary>
        /// A new folder for this test instance's OCR files.
        /// </summary>
        private readonly string _folder = OcrFiles.NewFolder();
        /// <summary>
        /// The recognition result is later read by this field's Name, "Dokumentklasse".
        /// </summary>
        private readonly Field _dmsField = new Field { Id = 12, Name = "Dokumentklasse", InternalName = "DMS" };

        public DmsFingerprintTests()
        {
            // Bound as the learning service module binds them.
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            Kernel.Instance.Rebind<IRepositoryFactory>().To<RepositoryFactory>();
            Kernel.Instance.Rebind<IEntityCache>().To<EntityCache>();
            Kernel.Instance.Rebind<IPerformanceLogger>().ToConstant(new PerformanceLogger("Fingerprints", false));
            Kernel.Instance.Rebind<IFingerprintRecognitionService>().To<FingerprintRecognitionService>();
            // Only GetFieldByInternalName("DMS") returns the field; every other call answers null.
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) =>
                m == "GetFieldByInternalName" && (string)a[0] == "DMS" ? _dmsField : null).Service);
        }

        /// <summary>
        /// The DMS class "Rechnung" with the letter layout's keywords as its fingerprint.
        /// </summary>
        private DmsFingerprint Rechnung()
        {
            // The first OCR page of the letter layout supplies the keyword groups and the image
            // size.
            SinglePageResultReader page = OcrFiles.Read(OcrFiles.Write(_folder, "learnt", OcrFiles.Letter())).OcrPages.First();
            var keywords = new[] { "Rechnung", "Kundennummer", "Zwischensumme", "Bankverbindung" };
            // Requires 80 % of the combinations to match, and takes its image size from the learnt
            // page.
            var fp = new Fingerprint { Id = 7, PercentMatching = 0.8m, Height = 0.5, Width = 0.5, ImageHeight = page.ImageHeight, ImageWidth = page.ImageWidth };
            // One case-insensitive combination for each OCR group whose text is one of the four
            // keywords.
            fp.Combinations = page.ShortGroups.Where(g => keywords.Contains(g.Text)).Select(g => new RegionKeywordCombination { RelatedItem = g, IgnoreCase = true }).ToList();
            // DMS fingerprint id 3 wraps fingerprint id 7; the results below carry id 3.
            return new DmsFingerprint { Id = 3, FingerprintId = 7, DmsName = "Rechnung", Data = fp };
        }

        [Fact]
        public void RecognitionWritesTheDmsClassIntoItsFieldAndMarksThePage()
        {
            // Page 1 is a different letter, and page 2 carries the learnt letter layout.
            MultiPageResultReader ocr = OcrFiles.Read(OcrFiles.Write(_folder, "doc", OcrFiles.OtherLetter(), OcrFiles.Letter(5, 10)));
            var document = new RecognitionDocument();
            document.Pages.Add(1, new RecognitionPage { Page = 1 });
            document.Pages.Add(2, new RecognitionPage { Page = 2 });
            var container = new RecognitionContainer(document);
            var dms = new List<DmsFingerprint> { Rechnung() };
            var service = new DmsFingerprintRecognitionService();

            // An empty list of plain fingerprints, so only the DMS fingerprint can match.
            service.RunDmsFingerprintRecognition(ocr, new SimpleDmsFingerprintAnalyzerService(), new VectorFingerprintConfiguration(), new List<Fingerprint>(), dms, document, false, container);

            RecognitionResult result = document.GetResult("Dokumentklasse");
            Assert.Equal("Rechnung", result.Text);
            // The match is reported on page 2, the page with the learnt layout.
            Assert.Equal(2, result.Page);
            Assert.Equal(RecognitionSource.DmsFingerprint, result.RecognitionSource);
            Assert.Equal(3, result.DmsFingerprintResult.DmsFingerprintId);
            // Only the matching page is marked with the DMS fingerprint id.
            Assert.Null(document.Pages[1].DmsFingerprint);
            Assert.Equal(3, document.Pages[2].RecognizedDmsFingerprintId);

            // The reset leaves the completed id at 0.
            service.ResetDmsFingerprints(document);
            Assert.Equal(0, document.Pages[2].CompletedDmsFingerprintId);
        }

        [Fact]
        public void RecognitionNeedsTheVectorFingerprintConfigurationOfTheProfile()
        {
            var document = new RecognitionDocument();
            // A null vector fingerprint configuration raises ArgumentException.
            Assert.Throws<ArgumentException>(() => new DmsFingerprintRecognitionService().RunDmsFingerprintRecognition(
                OcrFiles.Read(OcrFiles.Write(_folder, "doc", OcrFiles.Letter())), new SimpleDmsFingerprintAnalyzerService(), null,
                new List<Fingerprint>(), new List<DmsFingerprint> { Rechnung() }, document, false, new RecognitionContainer(document)));
        }

        [Fact]
        public void StoringADmsFingerprintGoesToTheLearningDatabase()
        {
            // Takes a free loopback port and releases it again, so nothing listens there; the
            // 3-second connect timeout keeps the failure short.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var connection = new DBConnectionFactory().Setup("Data Source=127.0.0.1," + port + ";Initial Catalog=valreza;User Id=sa;Password=geheim;Connect Timeout=3");
            Kernel.Instance.Rebind<IUnitOfWorkFactory>().ToConstant(new UnitOfWorkFactory(connection));

            // The failed connection comes back as OperationCanceledException, and its message
            // names the server address.
            var ex = Assert.Throws<OperationCanceledException>(() => new DmsFingerprintService().Insert(Rechnung()));

            Assert.Contains("127.0.0.1," + port, ex.Message);
        }
    }
}
