using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            DocumentStudent.CreateMatrix(matrix, 1);
            var student = new DocumentStudent(matrix);
            student.Train(OcrFiles.Write(folder, "r1", "Rechnung", "Rechnungsbetrag", "Zahlbar"), new List<string> { "Rechnung" });
            student.Train(OcrFiles.Write(folder, "r2", "Rechnung", "Umsatzsteuer", "Zahlbar"), new List<string> { "Rechnung" });
            student.Train(OcrFiles.Write(folder, "l1", "Lieferschein", "Artikel", "Menge"), new List<string> { "Lieferschein" });
            student.Train(OcrFiles.Write(folder, "l2", "Lieferschein", "Versand", "Menge"), new List<string> { "Lieferschein" });
            student.Save();

            var master = new DocumentMaster(matrix);
            var result = master.Classify(OcrFiles.Read(OcrFiles.Write(folder, "neu", "Lieferschein", "Menge", "Paket")));

            Assert.Equal(new[] { "Lieferschein", "Rechnung" }, master.Matrix.doctypes.OrderBy(d => d).ToArray());
            Assert.Equal("Lieferschein", result.PageResults.Single().PossibleDoctypes.First().DocType);
        }
    }
}
