using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.DocumentClassifier.Configuration;
using valreza.DocumentClassifier.FingerprintDeveloper;
using valreza.DocumentClassifier.Fingerprints;
using Xunit;

namespace valreza.DocumentClassifier.Tests
{
    public class PageRuleTests
    {
        [Fact]
        public void FindersAcceptOnlyPagesWithTheirText()
        {
            var folder = OcrFiles.NewFolder();
            var rechnung = OcrFiles.Read(OcrFiles.Write(folder, "r", "Rechnung", "Betrag")).OcrPages.First();
            var gutschrift = OcrFiles.Read(OcrFiles.Write(folder, "g", "Rechnung", "Gutschrift")).OcrPages.First();

            var text = new StringInTextFinder { Regexes = new List<string> { "rechnung" }, BadRegexes = new List<string> { "Gutschrift" } };
            Assert.True(text.Process(rechnung));
            Assert.False(text.Process(gutschrift));

            var fuzzy = new FuzzyFieldFinder { Settings = new List<Setting> { new Setting { Type = SettingType.Regex, Value = "^Betrag$", Region = new Rectangle(0, 0, 2480, 1000) } } };
            Assert.True(fuzzy.Process(rechnung));
            Assert.False(fuzzy.Process(gutschrift));
        }

        [Fact]
        public void FingerprintsCompareFeaturesAndRegions()
        {
            var folder = OcrFiles.NewFolder();
            System.IO.Directory.CreateDirectory(folder);
            var f1 = System.IO.Path.Combine(folder, "a.features");
            var f2 = System.IO.Path.Combine(folder, "b.features");
            System.IO.File.WriteAllText(f1, "VALREZA_Page 1\nRechnung\nBetrag\n");
            System.IO.File.WriteAllText(f2, "VALREZA_Page 1\nRechnung\nMenge\n");
            var fp1 = new FingerprintClass(f1, false, FingerprintClass.PerformanceTest.List);
            var fp2 = new FingerprintClass(f2, false, FingerprintClass.PerformanceTest.List);
            Assert.Equal(new[] { "Rechnung" }, fp1.getGemeinsame(fp2));

            var a = new List<IBayesFeature> { new BayesFeature(1, "Rechnung", new Rectangle(100, 100, 200, 40)), new BayesFeature(1, "Betrag", new Rectangle(100, 400, 200, 40)) };
            var moved = new List<IBayesFeature> { new BayesFeature(1, "Rechnung", new Rectangle(110, 100, 200, 40)), new BayesFeature(1, "Betrag", new Rectangle(110, 400, 200, 40)) };
            // Verschiebt sich die ganze Seite, bleiben die Abstände der Merkmale gleich.
            Assert.True(new FeatureRegionAnalyzer(a, moved, true, 20, 50).AllVectorsCorrect());
            var otherLayout = new List<IBayesFeature> { new BayesFeature(1, "Rechnung", new Rectangle(100, 100, 200, 40)), new BayesFeature(1, "Betrag", new Rectangle(900, 400, 200, 40)) };
            var analyzer = new FeatureRegionAnalyzer(a, otherLayout, true, 20, 50);
            Assert.Equal(2, analyzer.Gemeinsame.Count);
            Assert.False(analyzer.AllVectorsCorrect());
        }
    }
}
