/*
 * Covers the matrix classifier, stored learning, fingerprints, feature statistics and configured
 * rules. TrainMatrix builds a one-doctype matrix in its own subfolder from one OCR file. The tests
 * then load and combine matrices through DocumentMaster, count learned documents in a Classifier,
 * compare .features files and word regions, pick the features common to all files, and clone a
 * FuzzyFieldFinder before running its regex rule on a page.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using valreza.DocumentClassifier.Configuration;
using valreza.DocumentClassifier.FingerprintDeveloper;
using valreza.DocumentClassifier.Fingerprints;
using valreza.DocumentClassifier.NeuronalNetwork;
using valreza.DocumentClassifier.UnsupervisedLearning;
using Xunit;

namespace valreza.DocumentClassifier.Tests
{
    public class MatrixAndFingerprintTests
    {
        private static string TrainMatrix(string folder, string doctype, params string[] words)
        {
            // Each doctype gets its own subfolder, so two calls with the same folder do not
            // overwrite each other's matrix.
            string matrix = Path.Combine(folder, doctype, "matrix.classifier");
            DocumentStudent.CreateMatrix(matrix, 1);
            var student = new DocumentStudent(matrix);
            student.Train(OcrFiles.Write(folder, doctype, words), new List<string> { doctype });
            student.Save();
            return matrix;
        }

        [Fact]
        public void MasterLoadsEachNewMatrixAndClassifiesTheGivenDocument()
        {
            string folder = OcrFiles.NewFolder();
            string rechnung = TrainMatrix(folder, "Rechnung", "Rechnung", "Rechnungsbetrag", "Zahlbar");
            string lieferschein = TrainMatrix(folder, "Lieferschein", "Lieferschein", "Artikel", "Menge");

            var master = new DocumentMaster(rechnung);
            master.LoadMatrix(rechnung);
            master.LoadMatrix(lieferschein);
            // After loading both, the Matrix holds only the last loaded doctype, so LoadMatrix
            // replaces the matrix rather than merging it.
            Assert.Equal(new[] { "Lieferschein" }, master.Matrix.doctypes);

            string matrix = Path.Combine(folder, "beide.classifier");
            DocumentStudent.CreateMatrix(matrix, 1);
            var student = new DocumentStudent(matrix);
            // The training words end in colons here, unlike the single-doctype matrices above.
            student.Train(OcrFiles.Write(folder, "r", "Rechnungsbetrag:", "Zahlbar:"), new List<string> { "Rechnung" });
            student.Train(OcrFiles.Write(folder, "l", "Artikel:", "Menge:"), new List<string> { "Lieferschein" });
            student.Save();
            master = new DocumentMaster(matrix);
            master.Classify(OcrFiles.Read(Path.Combine(folder, "r.xml")));
            // This call passes the OCR file path together with the list of doctypes, not an OCR
            // document read beforehand.
            var result = master.Classify(OcrFiles.Write(folder, "neu", "Artikel:", "Menge:", "Paket"), new List<string> { "Rechnung", "Lieferschein" });
            Assert.Equal("Lieferschein", result.PageResults.Single().PossibleDoctypes.First().DocType);
        }

        [Fact]
        public void StoredLearningCountsEveryDocumentOfADoctype()
        {
            // The classifier learns into its buffer first; LearnDataFromStorage must succeed
            // before doctypes and counts are asserted.
            var classifier = new Classifier(Path.Combine(OcrFiles.NewFolder(), "m.classifier"), 1, Classifier.LearnStyle.Stored, Classifier.StoragingStyle.StoreInBuffer);
            classifier.LearnFeatures(new List<string> { "Zahlbar" }, "Rechnung");
            classifier.LearnFeatures(new List<string> { "Betrag" }, "Rechnung");
            classifier.LearnFeatures(new List<string> { "Menge" }, "Lieferschein");

            Assert.True(classifier.LearnDataFromStorage());

            Assert.Equal(new[] { "Lieferschein", "Rechnung" }, classifier.doctypes);
            // The counts follow the sorted doctypes: Lieferschein was learned once and Rechnung
            // twice.
            Assert.Equal(new[] { 1, 2 }, classifier.doctypeCount);
        }

        [Fact]
        public void FingerprintsCompareOnlyTheCommonFeatures()
        {
            var folder = OcrFiles.NewFolder();
            Directory.CreateDirectory(folder);
            var f1 = Path.Combine(folder, "a.features");
            var f2 = Path.Combine(folder, "b.features");
            File.WriteAllText(f1, "VALREZA_Page 1\nZahlbar\nRechnung\nBetrag\nArtikel\n");
            File.WriteAllText(f2, "VALREZA_Page 1\nMenge\nBetrag\nZahlbar\nRechnung\n");
            var fp1 = new FingerprintClass(f1, false, FingerprintClass.PerformanceTest.ArrayBinarySearch);
            var fp2 = new FingerprintClass(f2, false, FingerprintClass.PerformanceTest.ArrayBinarySearch);
            // The two files share Zahlbar, Rechnung and Betrag, which is 3 of the 4 features each
            // one has (Artikel and Menge differ), giving 75.0.
            Assert.Equal(75.0, fp1.getPercent(fp2));

            var a = new List<IBayesFeature> { new BayesFeature(1, "Rechnung", new Rectangle(100, 100, 200, 40)), new BayesFeature(1, "Betrag", new Rectangle(100, 400, 200, 40)) };
            var withMore = new List<IBayesFeature> { new BayesFeature(1, "Rechnung", new Rectangle(110, 100, 200, 40)), new BayesFeature(1, "Menge", new Rectangle(900, 900, 200, 40)), new BayesFeature(1, "Betrag", new Rectangle(110, 400, 200, 40)) };
            // The extra Menge far down the page is ignored; the shared words are moved by 10 in x
            // only.
            Assert.True(new FeatureRegionAnalyzer(a, withMore, true, 20, 50).AllVectorsCorrect());
        }

        [Fact]
        public void FeaturesByPercentCountEachFileOnce()
        {
            var folder = OcrFiles.NewFolder();
            Directory.CreateDirectory(folder);
            // File a has Rechnung on two pages. Counted once per file, Rechnung is in 1 of 2 files
            // (50) and Betrag in 2 of 2 (100), so only Betrag reaches 100.
            File.WriteAllText(Path.Combine(folder, "a.features"), "VALREZA_Page 1\nRechnung\nBetrag\nVALREZA_Page 2\nRechnung\n");
            File.WriteAllText(Path.Combine(folder, "b.features"), "VALREZA_Page 1\nLieferschein\nBetrag\n");
            var files = new List<string> { Path.Combine(folder, "a.tif"), Path.Combine(folder, "b.tif") };

            Assert.Equal(new[] { "Betrag" }, Tools.GetFeaturesByPercentFileList(files, false, 100));
            // The folder form scans the .features files of the folder and must give the same
            // result as the file list.
            Assert.Equal(new[] { "Betrag" }, Tools.GetFeaturesByPercent(folder, false, false, 100));
        }

        [Fact]
        public void ConfiguredRulesKeepTheirKeywordsAndSettings()
        {
            // A keyword already in the list is not repeated: Rechnungsbetrag leads and the other
            // keyword follows, joined by a bar.
            Assert.Equal("Rechnungsbetrag|Rechnung", "Rechnungsbetrag".CreateOrAttachRegex(new List<string> { "Rechnung", "Rechnungsbetrag" }));

            var page = OcrFiles.Read(OcrFiles.Write(OcrFiles.NewFolder(), "r", "Rechnung", "Betrag")).OcrPages.First();
            // The regex matches only the whole word Betrag, inside a region at the top of the
            // page; Process runs on the clone, so Clone must carry the settings over.
            var fuzzy = new FuzzyFieldFinder { Settings = new List<Setting> { new Setting { Type = SettingType.Regex, Value = "^Betrag$", Region = new Rectangle(0, 0, 2480, 1000) } } };
            Assert.True(((FuzzyFieldFinder)fuzzy.Clone()).Process(page));
        }
    }
}
