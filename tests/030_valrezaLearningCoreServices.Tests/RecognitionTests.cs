using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.Services.Formate;
using valreza.Learning.Core.Services.Keyword.KeywordCheck;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;
using valreza.Learning.Core.Services.LearningFieldManagement;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Recognition.ImproveAndNormalize;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    public class RecognitionTests
    {
        private static RegexList CustomerNumbers(int id)
        {
            var list = new RegexList { Id = id, Name = "Kundennummern" };
            list.Regexes.Add(new RegexListElement(@"KD\d{4}"));
            list.Regexes.Add(new RegexListElement(@"EIGENE:\d{6}"));
            return list;
        }

        [Fact]
        public void SpecialFormatTakesOnlyWholeValuesOfItsRegexList()
        {
            var formats = new List<SpecialFormat> { new SpecialFormat { Name = "Kundennummer", RegexList = CustomerNumbers(0) } };
            var parser = new FieldFormatParser();

            var result = parser.ParseSpecialFormats(" KD1234 ", formats);
            Assert.True(result.Matched);
            Assert.Equal("KD1234", result.ParsedText);
            Assert.True(parser.ParseSpecialFormats("123456", formats).Matched);
            Assert.False(parser.ParseSpecialFormats("KD1234X", formats).Matched);
        }

        [Fact]
        public void RegexListFindsEveryValueInAText()
        {
            var service = new RegexListRecognitionService();
            service.LoadRegexList(CustomerNumbers(4711));

            Assert.True(service.RecognizeIndexOf("Kunde KD1234, alt KD0815", 4711, out var values));
            Assert.Equal(new[] { "KD1234", "KD0815" }, values);
            Assert.False(service.RecognizeIndexOf("keine Nummer", 4711, out values));
        }

        [Fact]
        public void KeywordStatusFollowsTheCandidatesOfTheKeywordSearch()
        {
            var checker = new KeywordStatusChecker(LearningParameterConfigurationFactory.GetDefaultParameters());
            var field = new LearningField { Keyword = "Rechnungs-Nr." };

            Assert.Equal(KeywordStatus.Deleted, checker.CheckKeywordStatus(field, new List<OcrItem>()));
            Assert.Equal(KeywordStatus.Normal, checker.CheckKeywordStatus(field, new List<OcrItem> { new OcrItem { Text = "Rechnungs Nr" } }));
            Assert.Equal(KeywordStatus.PossiblyUpdated, checker.CheckKeywordStatus(field, new List<OcrItem> { new OcrItem { Text = "Rechnugs-Nr." } }));
        }

        [Fact]
        public void ValueRegionMovesWithTheKeywordAndCandidatesMustFitIt()
        {
            var field = new LearningField { KeywordRegion = new Rectangle(100, 100, 80, 20), ValueRegion = new Rectangle(200, 100, 60, 20) };
            var keyword = new OcrItem { Region = new Rectangle(110, 150, 80, 20) };
            var check = new LearningFieldRegionCheck();
            var config = LearningParameterConfigurationFactory.GetDefaultParameters();

            var adjusted = check.GetAdjustedFieldRegion(field, keyword);
            Assert.Equal(new Rectangle(210, 150, 60, 20), adjusted);
            Assert.True(check.CheckFitting(adjusted, new OcrItem { Region = new Rectangle(212, 151, 50, 18) }, null, null, null, field, config));
            Assert.False(check.CheckFitting(adjusted, new OcrItem { Region = new Rectangle(400, 300, 50, 18) }, null, null, null, field, config));
        }

        [Fact]
        public void KeywordSearchAreaGrowsByTheFixedTolerancesAndKeepsItsFarEdgeAtTheImageBorder()
        {
            Assert.Equal(new Rectangle(80, 195, 90, 30), LearningKeywordSearch.EnlargeByFixedValue(new Rectangle(100, 200, 50, 20), 10, 40, 1000, 1000));
            Assert.Equal(new Rectangle(0, 195, 80, 30), LearningKeywordSearch.EnlargeByFixedValue(new Rectangle(10, 200, 50, 20), 10, 40, 1000, 1000));
        }

        [Fact]
        public void SenderFuzzyConfigurationLoadsWithTheSupplierColumns()
        {
            var resources = new ResourceManager("valreza.Learning.Core.Services.Properties.Resources", typeof(RegexListRecognitionService).Assembly);
            var config = FuzzyImprovementConfiguration.LoadConfigFromString(resources.GetString("FuzzyConfig"));

            Assert.Single(config.Sets);
            Assert.Contains(config.Fields, f => f.Name == "BillCompany" && f.Type == FuzzyImprovementType.Company);
            Assert.Contains(config.Fields, f => f.Name == "SalesTaxNo" && f.Type == FuzzyImprovementType.VatId);
        }
    }
}
