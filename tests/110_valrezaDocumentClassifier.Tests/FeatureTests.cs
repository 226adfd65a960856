/*
 * Checks feature extraction: the keywords of an OCR page come out of the attachment extractor and
 * the fingerprint feature creator, and a Kohonen map trained on .features files puts documents
 * with the same words into the same class.
 */
using System.Linq;
using valreza.DocumentClassifier.UnsupervisedLearning;
using Xunit;

namespace valreza.DocumentClassifier.Tests
{
    public class FeatureTests
    {
        [Fact]
        public void AttachmentAndFingerprintExtractorsFindTheKeywords()
        {
            var folder = OcrFiles.NewFolder();
            var xml = OcrFiles.Write(folder, "r1", "Rechnung", "Rechnungsbetrag", "Zahlbar");
            var page = OcrFiles.Read(xml).OcrPages.First();

            var features = new AttachmentFeatureExtractor().ExtractFeatures(page, false);
            Assert.Contains(features, f => f.Text.Contains("Rechnungsbetrag"));
            // The fingerprint features are read from the same OCR file by its path.
            Assert.NotEmpty(FeatureCreator.CreateFeaturesForFingerprint(xml));
        }

        [Fact]
        public void KohonenMapGroupsSimilarDocuments()
        {
            var folder = OcrFiles.NewFolder();
            System.IO.Directory.CreateDirectory(folder);
            var files = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 6; i++)
            {
                string name = System.IO.Path.Combine(folder, "doc" + i);
                // Even-numbered files get invoice words and odd ones delivery-note words; the last
                // line, Seite plus the index, makes every file differ.
                string words = i % 2 == 0 ? "Rechnung\nBetrag\nSteuer\n" : "Lieferschein\nMenge\nArtikel\n";
                // Each file starts with a page marker line, followed by one feature per line.
                System.IO.File.WriteAllText(name + ".features", "VALREZA_Page 1\n" + words + "Seite" + i + "\n");
                // The map is given .tif names; the .features files beside them carry the words.
                files.Add(name + ".tif");
            }
            var map = new KohonenMap(3, files, true, 0, false, true, false, 90);
            map.LearnUnsupervised();

            string rechnung = map.Classify(System.IO.Path.Combine(folder, "doc0.features"));
            // doc0 and doc2 share all their invoice words and must land in the same class.
            Assert.Equal(rechnung, map.Classify(System.IO.Path.Combine(folder, "doc2.features")));
            // doc1 holds delivery-note words and must land in a different class from doc0.
            Assert.NotEqual(rechnung, map.Classify(System.IO.Path.Combine(folder, "doc1.features")));
        }
    }
}
