/*
 * Tests fingerprint recognition and storage services on OCR results that OcrFiles writes to a
 * per-test folder and reads back. The constructor rebinds kernel services so that services reached
 * through the factory are real. Classic fingerprints are learnt from the keyword groups of the
 * letter layout, vector fingerprints from the matching items of several shifted letters. The
 * analyzer tests check which fingerprint ids land on which page, and the storage tests use a
 * closed loopback port or service fakes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VectorFingerprints.Services;
using valreza.VectorFingerprints.Services.Tests;
using Xunit;

namespace valreza.Fingerprints.Services.Tests
{
    public class FingerprintServicesTests
    {
        /// <summary>
        /// xUnit creates one instance per test, so every test gets its own folder.
        /// </summary>
        private readonly string _folder = OcrFiles.NewFolder();

        public FingerprintServicesTests()
        {
            // Bound as the learning service module binds them.
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            Kernel.Instance.Rebind<IRepositoryFactory>().To<RepositoryFactory>();
            Kernel.Instance.Rebind<IEntityCache>().To<EntityCache>();
            Kernel.Instance.Rebind<IPerformanceLogger>().ToConstant(new PerformanceLogger("Fingerprints", false));
            Kernel.Instance.Rebind<IFingerprintRecognitionService>().To<FingerprintRecognitionService>();
            Kernel.Instance.Rebind<IDmsVectorFingerprintV2Service>().To<DmsVectorFingerprintV2Service>();
        }

        /// <summary>
        /// A classic fingerprint of the letter layout: the given keywords in their learnt regions,
        /// each enlarged by half its size.
        /// </summary>
        private Fingerprint LearnLetter(int id, params string[] keywords)
        {
            // The letter is written as a single page and read back.
            SinglePageResultReader page = OcrFiles.Read(OcrFiles.Write(_folder, "learnt", OcrFiles.Letter())).OcrPages.First();
            // The image size is taken from the OCR page that the keyword regions come from.
            var fp = new Fingerprint { Id = id, Name = "Musterfirma", PercentMatching = 0.8m, Height = 0.5, Width = 0.5, ImageHeight = page.ImageHeight, ImageWidth = page.ImageWidth };
            // Only short groups whose text is one of the keywords become combinations, each
            // matched ignoring case.
            fp.Combinations = page.ShortGroups.Where(g => keywords.Contains(g.Text)).Select(g => new RegionKeywordCombination { RelatedItem = g, IgnoreCase = true }).ToList();
            // Called after Combinations is set, so that it works on the keywords.
            fp.Initialize();
            return fp;
        }

        /// <summary>
        /// Five keywords, which is why a moved letter leaves five unmatched combinations.
        /// </summary>
        private static readonly string[] Keywords = { "Rechnung", "Kundennummer", "Zwischensumme", "Bankverbindung", "Hauptstrasse" };

        [Fact]
        public void AClassicFingerprintMatchesItsKeywordsOnlyInTheirRegions()
        {
            Fingerprint fp = LearnLetter(7, Keywords);
            var service = new FingerprintRecognitionService();

            // A two-page document, with the other letter first and then the letter shifted by (5,
            // 10): it matches at 100 % on page 2 only.
            Assert.True(service.Check(OcrFiles.Read(OcrFiles.Write(_folder, "same", OcrFiles.OtherLetter(), OcrFiles.Letter(5, 10))), out decimal percent, fp));
            Assert.Equal(1m, percent);
            Assert.Equal(new[] { 2 }, fp.MatchedPages);
            // The same words far below their learnt places are not found.
            Assert.False(service.Check(OcrFiles.Read(OcrFiles.Write(_folder, "moved", OcrFiles.Letter(0, 300))), out percent, fp));
            Assert.Equal(5, fp.NotmatchedCombinations.Count);
            // A document with only the other letter does not match.
            Assert.False(service.Check(OcrFiles.Read(OcrFiles.Write(_folder, "other", OcrFiles.OtherLetter())), out percent, fp));
        }

        [Fact]
        public void TheAnalyzerPutsClassicAndVectorMatchesOnTheirPages()
        {
            var vectorService = new DmsVectorFingerprintV2Service();
            DmsParametersV2 param = vectorService.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS);
            var basics = new DmsMatchingBasics();
            // Three learnt samples: the letter as it is and two shifted copies.
            var learnt = new[] { OcrFiles.Letter(), OcrFiles.Letter(20, 30), OcrFiles.Letter(-10, 15) }
                .Select((l, i) => basics.GetAllDocumentItems(OcrFiles.Read(OcrFiles.Write(_folder, "v" + i, l)), param)).ToList();
            DmsVectorFingerprintV2 vector = vectorService.CreateDmsVectorFingerprint(learnt, param, new List<string>(), 4);
            // The id is set after creation so the results can be told apart from fingerprint 7.
            vector.Id = 9;
            var fingerprints = new List<IFingerprint> { LearnLetter(7, Keywords), vector };
            MultiPageResultReader document = OcrFiles.Read(OcrFiles.Write(_folder, "doc", OcrFiles.OtherLetter(), OcrFiles.Letter(5, 10)));
            var analyzer = new FingerprintAnalyzerService();

            IFingerprintDocumentResults results = analyzer.Recognize(document, fingerprints, new VectorFingerprintConfiguration { DefaultParam = param });

            // The classic fingerprint holds for the whole document, the vector one for page 2.
            Assert.Equal(new[] { 7 }, results.PageResults[1].FingerprintResults.Select(r => r.FingerprintId));
            Assert.Equal(new[] { 7, 9 }, results.PageResults[2].FingerprintResults.Select(r => r.FingerprintId));
            // A null configuration throws ArgumentException.
            Assert.Throws<ArgumentException>(() => analyzer.Recognize(document, fingerprints, null));
        }

        [Fact]
        public void TheDmsAnalyzerFindsTheDmsClassOfEachPage()
        {
            // The DMS entry wraps the classic fingerprint 7 as its Data, so results name both the
            // DMS id 3 and the fingerprint id 7.
            var dms = new DmsFingerprint { Id = 3, FingerprintId = 7, DmsName = "Rechnung", Data = LearnLetter(7, Keywords) };
            MultiPageResultReader document = OcrFiles.Read(OcrFiles.Write(_folder, "doc", OcrFiles.OtherLetter(), OcrFiles.Letter(5, 10)));

            IFingerprintDocumentResults results = new SimpleDmsFingerprintAnalyzerService().Recognize(document, new List<DmsFingerprint> { dms }, null, null);

            // Page 1 holds the other letter and matches nothing.
            Assert.Empty(results.PageResults[1].FingerprintResults);
            var found = (DmsFingerprintResult)results.PageResults[2].BestMatchingFingerprintResult;
            Assert.Equal(3, found.DmsFingerprintId);
            Assert.Equal(7, results.BestMatchingFingerprintIdForAllPages);
        }

        [Fact]
        public void AVectorFingerprintIsDrawnWithItsWords()
        {
            var vectorService = new DmsVectorFingerprintV2Service();
            DmsParametersV2 param = vectorService.GetDefaultParametersV2(DmsParametersV2.ParameterType.KeywordMatching);
            var items = new List<OcrItem[]> { new DmsMatchingBasics().GetAllDocumentItems(OcrFiles.Read(OcrFiles.Write(_folder, "a", OcrFiles.Letter())), param) };
            DmsVectorFingerprintV2 fp = vectorService.CreateDmsVectorFingerprint(items, param, new List<string>(), 4);

            using (Bitmap bmp = new ImageFromFingerprintCreator().CreateFingerprintBitmap(fp, param))
            {
                // The width is the rightmost word edge plus 5 %, converted from units of 1440 to
                // 300 pixels. For example, a right edge of 7200 gives 7200 * 1.05 / 1440 * 300 =
                // 1575, plus or minus 1.
                int right = fp.OcrItems.Max(i => i.Region.Right);
                Assert.InRange(bmp.Width, (int)(right * 1.05 / 1440 * 300) - 1, (int)(right * 1.05 / 1440 * 300) + 1);
                Rectangle word = fp.OcrItems.First().Region;
                // The box around the first word is drawn in black.
                Color edge = bmp.GetPixel(word.X * 300 / 1440, word.Y * 300 / 1440 + 2);
                Assert.Equal(Color.Black.ToArgb(), edge.ToArgb());
            }
        }

        [Fact]
        public void StoringAFingerprintGoesToTheLearningDatabase()
        {
            // Binding port 0 and stopping again gives a port that nothing listens on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var connection = new DBConnectionFactory().Setup("Data Source=127.0.0.1," + port + ";Initial Catalog=valreza;User Id=sa;Password=geheim;Connect Timeout=3");
            // Every unit of work now opens against the closed port.
            Kernel.Instance.Rebind<IUnitOfWorkFactory>().ToConstant(new UnitOfWorkFactory(connection));

            // Insert fails with OperationCanceledException, whose message names the server
            // address.
            var ex = Assert.Throws<OperationCanceledException>(() => new FingerprintService().Insert(LearnLetter(0, Keywords)));

            Assert.Contains("127.0.0.1," + port, ex.Message);
        }

        [Fact]
        public void DeletingAFingerprintRemovesTheDoctypeLinksOfThatFingerprint()
        {
            var doctypeLinksDeletedFor = new List<object>();
            // Every request for a unit of work gets a new web unit of work.
            ServiceFake<IUnitOfWorkFactory>.Bind((m, a) => new UnitOfWorkForWeb());
            // Fingerprint 7 has the variant row 3.
            ServiceFake<IFingerprintRepository>.Bind((m, a) =>
            {
                // Records the argument of each request to delete doctype links.
                if (m == "DeleteDoctypeFingerprintsByFingerprintId") doctypeLinksDeletedFor.Add(a[0]);
                // GetVariantFPId answers 3, and every other method answers null.
                return m == "GetVariantFPId" ? (object)3 : null;
            });
            try
            {
                new FingerprintService().DeleteFingerprint(new Fingerprint { Id = 7 });
            }
            finally
            {
                // Resets the shared kernel even when the delete throws.
                Kernel.Reset();
            }

            // The doctype links are deleted for fingerprint id 7, not for variant row 3.
            Assert.Equal(new object[] { 7 }, doctypeLinksDeletedFor);
        }
    }
}
