using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using Xunit;

namespace valreza.Learning.Domain.Tests
{
    public class LearningDomainTests
    {
        [Fact]
        public void OnlyDigitsStepReadsOcrLookalikesAsDigits()
        {
            var step = new OnlyDigitsNormalizationStep();
            step.Initialize(new Dictionary<string, string>(),
                new Dictionary<string, string> { { NormalizationStepKeys.UseStandardCharReplacement, "true" } });

            Assert.Equal("40117", step.Normalize("Nr. 4O1l-7"));
        }

        [Fact]
        public void ReplaceTextStopsAtTheFirstMatchingPairWhenAsked()
        {
            var step = new ReplaceTextNormalizationStep();
            step.Initialize(new Dictionary<string, string>(), new Dictionary<string, string>
            {
                { NormalizationStepKeys.TextsToReplace, "<param><replacement><source>GmbH</source><target>Gesellschaft</target></replacement>"
                    + "<replacement><source>ACME</source><target>Acme</target></replacement></param>" },
                { NormalizationStepKeys.AbortAfterFirstMatch, "true" }
            });

            Assert.Equal("ACME Gesellschaft", step.Normalize("ACME GmbH"));
        }

        [Fact]
        public void FullTextColumnNormalizesByItsReplaceWords()
        {
            var column = new FullTextRecognitionValueListColumnConfiguration("Name");
            column.ReplaceWordsConfiguration.Replacements["GmbH"] = "";
            column.Initialize();

            Assert.Equal("acme", new TextNormalizer().Normalize("ACME GmbH", column));
        }

        [Fact]
        public void ValidationContainerFindsFieldsByInternalName()
        {
            var container = new ValidationInputContainer();

            Assert.Same(container.GrossTotal, container.GetByInternalNameOfField("Gross"));
            Assert.Same(container.SenderNo, container.GetByInternalNameOfField("SupplierRefId"));
        }

        [Fact]
        public void OpenCiSearchTakesBlankStringsAsAnyValueAndRefusesOtherSetOnes()
        {
            var general = new CiDbContentContainer { DoctypeId = 5 };
            var forSupplier = new CiDbContentContainer { DoctypeId = 5, SupplierExternalNumber = "70001" };
            var search = new CiDbContentContainer { DoctypeId = 5, SupplierExternalNumber = "70002" };

            Assert.True(general.CompareTo(search, false));
            Assert.False(forSupplier.CompareTo(search, false));
        }

        [Fact]
        public void ImportedFinalResultGivesWayOnlyToUserInput()
        {
            var document = new RecognitionDocument();

            Assert.True(document.AddFinalResult("Betrag", new RecognitionResult(RecognitionSource.Import, 7, "Betrag") { Text = "10,00" }));
            Assert.False(document.AddFinalResult("Betrag", new RecognitionResult(RecognitionSource.Ocr, 7, "Betrag") { Text = "19,00" }));
            Assert.True(document.AddFinalResult("Betrag", new RecognitionResult(RecognitionSource.InputScreen, 7, "Betrag") { Text = "12,00" }));

            Assert.Equal("12,00", document.Results["Betrag"].Text);
            Assert.True(document.Results["Betrag"].Exported);
            Assert.Single(document.Pages[1].Results[7].FindAll(r => r.Exported));
        }

        [Fact]
        public void DocumentWithoutOcrTakesOverOcrPagesAndResultsOfAnImportedFile()
        {
            var source = new RecognitionDocument { OcrResults = new MultiPageResultReader() };
            source.OcrResults.Add(new SinglePageResultReader(1));
            source.AddFinalResult("Betrag", new RecognitionResult(RecognitionSource.Ocr, 7, "Betrag") { Text = "19,00" });
            var master = new RecognitionDocument();

            master.ImportResultsAndTables(source, new Profile());

            Assert.Single(master.OcrResults.OcrPages);
            Assert.Equal("19,00", master.Results["Betrag"].Text);
        }
    }
}
