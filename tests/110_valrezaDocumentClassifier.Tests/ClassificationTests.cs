/*
 * Checks the neural-network classifier end to end: a student trains a new matrix file from OCR
 * files written by OcrFiles and saves it, and a master loads that file and classifies an unseen
 * document by its words. The second test trains a two-layer and a three-layer net directly on a
 * learning packet of word patterns and expects both to learn and recognise all four patterns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.DocumentClassifier.NeuronalNetwork;
using Xunit;

namespace valreza.DocumentClassifier.Tests
{
    public class ClassificationTests
    {
        [Fact]
        public void TrainedMatrixClassifiesANewDocument()
        {
            string folder = OcrFiles.NewFolder();
            string matrix = Path.Combine(folder, "matrix.classifier");
            // CreateMatrix writes a fresh matrix file before the student opens it.
            DocumentStudent.CreateMatrix(matrix, 1);
            var student = new DocumentStudent(matrix);
            student.Train(OcrFiles.Write(folder, "r1", "Rechnung", "Rechnungsbetrag", "Zahlbar"), new List<string> { "Rechnung" });
            student.Train(OcrFiles.Write(folder, "r2", "Rechnung", "Umsatzsteuer", "Zahlbar"), new List<string> { "Rechnung" });
            student.Train(OcrFiles.Write(folder, "l1", "Lieferschein", "Artikel", "Menge"), new List<string> { "Lieferschein" });
            student.Train(OcrFiles.Write(folder, "l2", "Lieferschein", "Versand", "Menge"), new List<string> { "Lieferschein" });
            // Save writes the training into the file that DocumentMaster reads below.
            student.Save();

            var master = new DocumentMaster(matrix);
            // The new document shares Lieferschein and Menge with the delivery-note samples and no
            // word with the invoice samples.
            var result = master.Classify(OcrFiles.Read(OcrFiles.Write(folder, "neu", "Lieferschein", "Menge", "Paket")));

            // Both trained doctypes must be in the loaded matrix; they are sorted because their
            // stored order is not asserted.
            Assert.Equal(new[] { "Lieferschein", "Rechnung" }, master.Matrix.doctypes.OrderBy(d => d).ToArray());
            // The first possible doctype of the single page is the one that counts as the result.
            Assert.Equal("Lieferschein", result.PageResults.Single().PossibleDoctypes.First().DocType);
        }

        [Fact]
        public void NetsLearnAPacketAndClassifyItsPatterns()
        {
            var paket = new Lernpaket();
            paket.addLernpattern(new[] { "Rechnungsbetrag", "Zahlbar" }, "Rechnung");
            paket.addLernpattern(new[] { "Umsatzsteuer", "Zahlbar" }, "Rechnung");
            paket.addLernpattern(new[] { "Artikel", "Menge" }, "Lieferschein");
            paket.addLernpattern(new[] { "Versand", "Menge" }, "Lieferschein");
            string[] features = { "Rechnungsbetrag", "Zahlbar", "Umsatzsteuer", "Artikel", "Menge", "Versand" };
            // Both nets get the same six features and the two doctypes in the same order.
            var dual = new NetzDualLayer(features, new[] { "Lieferschein", "Rechnung" }, Neuron.AktivierungsFunktion.sigmoide, Gewichtsmatrix.Netzart.zweischichtig);
            var triple = new NetzTripleLayer(features, new[] { "Lieferschein", "Rechnung" }, 3, Gewichtsmatrix.Netzart.dreischichtig, Neuron.AktivierungsFunktion.sigmoide, true);
            // fixed start weights instead of the clock-seeded InitializeFF2(), so every run learns the same way
            dual.InitializeFF2(0.5);
            // The same fixed start value for both nets makes every run learn the same way.
            triple.InitializeFF2(0.5);

            // The expected result 4 equals the number of patterns in the packet, for both nets.
            Assert.Equal(4, dual.LearnMultiPattern(0.7, 0.1, paket, 1000));
            Assert.Equal(4, triple.LearnMultiPattern(0.7, 0.1, paket, 1000));
            // Testing on the learned packet itself must report 100 for both nets.
            Assert.Equal(100, dual.DocTypeTestMulti(paket, 0).ProzentErkannt);
            Assert.Equal(100, triple.DocTypeTestMulti(paket, 0).ProzentErkannt);
        }
    }
}
