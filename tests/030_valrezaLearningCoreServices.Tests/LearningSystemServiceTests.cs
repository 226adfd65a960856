using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using valreza.Imaging.ImageRecognition;
using valreza.Learning.Core.Services.Anonymization;
using valreza.Learning.Core.Services.ConverterServices;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.ValueObjects.Anonymization;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class LearningSystemServiceTests
    {
        [Fact]
        public void ImportedColumnsGetTheNamesOfTheirMappingFile()
        {
            var mappingFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mapping");
            File.WriteAllText(mappingFile, "Context;InputValue;OutputValue\r\nKOSTENSTELLEN;Kostenstelle;CostCentre\r\nKOSTENSTELLEN;Suchtexte;Beschriftung\r\n", Encoding.UTF8);
            var table = new DataTable("KOSTENSTELLEN");
            table.Columns.Add("Kostenstelle");
            table.Columns.Add("Beschriftung");
            table.Columns.Add("Suchtexte");

            new DataTableColumnNameConverter(new ValueMappingService()).RenameColumns(table, mappingFile);

            // A name that another column already has stays as it was.
            Assert.Equal(new[] { "CostCentre", "Beschriftung", "Suchtexte" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName });
            File.Delete(mappingFile);
        }

        [Fact]
        public void LicensingCountsOnlyCountingFeaturesAndMakesNoLicence()
        {
            var licensing = new LicensingService();

            Assert.Equal(500, licensing.BitToCount("Dokumente:500"));
            Assert.Equal(-1, licensing.BitToCount("DummyUnlimitiert"));
            Assert.Equal(0, licensing.BitToCount("Validierungsdaten;0"));
            Assert.Throws<FormatException>(() => licensing.BitToCount("Dokumente:viele"));
            Assert.Null(licensing.CreateLicense(new[] { 1 }, DateTime.Today.AddYears(1), out var response));
            Assert.NotEmpty(response);
        }

        [Fact]
        public void ADocumentRateAboveTheLicenceInOneYearIsAPossibleOveruse()
        {
            var licensing = new LicensingService();
            var start = DateTime.Now.AddDays(-100);

            var overuse = licensing.CheckLicenseForPossibleOverusage(1000, 400, 400, start);
            var withinLicence = licensing.CheckLicenseForPossibleOverusage(1000, 200, 200, start);

            Assert.True(overuse.PossibleOverusageDetected);
            Assert.Equal(600, overuse.DocumentsRemainingInInterval);
            Assert.False(withinLicence.PossibleOverusageDetected);
        }

        [Fact]
        public void ImageRegionsToHideSurviveTheXmlOfTheImageList()
        {
            var element = new ImageElement { Page = 2, FileName = "scan.tif", ImageScaling = 0.5f, ImageRegionInPixel = new Rectangle(10, 20, 300, 200), MatchedRecognitionVariant = ContourRecognitionVariant.VarianteB1 };
            element.ElementsToHide["Anonym-1"] = new List<Point> { new Point(1, 2), new Point(30, 2), new Point(30, 9), new Point(1, 9) };
            var converter = new ImageElementImportExport();

            var read = Assert.Single(converter.ConvertFromXml(converter.ConvertToXml(new List<ImageElement> { element })));

            Assert.Equal(2, read.Page);
            Assert.Equal(0.5f, read.ImageScaling);
            Assert.Equal(element.ImageRegionInPixel, read.ImageRegionInPixel);
            Assert.Equal(ContourRecognitionVariant.VarianteB1, read.MatchedRecognitionVariant);
            Assert.Equal(element.ElementsToHide["Anonym-1"], read.ElementsToHide["Anonym-1"]);
        }
    }
}
