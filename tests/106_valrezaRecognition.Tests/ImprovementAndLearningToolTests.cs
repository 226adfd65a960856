using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Improvements;
using valreza.Recognition.InvoiceAmounts;
using valreza.Recognition.LearningSolution;
using valreza.Recognition.LearningSolution.PrototypeMergingAndValidation;
using Ninject;
using VistaDB.Provider;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The improvements a recognition script runs on a found field (date, tax number, currency, zip and city), and
    /// the learning side that names free-form fields and fills the statistic values of a result.
    /// </summary>
    public class ImprovementAndLearningToolTests
    {
        // The profile's own name mapping knows no field, so the built-in rules name it.
        private class NoScriptNameMapping : IFreeFormFieldMapper
        {
            public void InitializeMapping() { }
            public string GetFreeFormFieldNameByUserDefiniedName(string fieldName, Profile p) => null;
            public string GetUserDefinedNameByFreeFormName(string freeFormName, Profile profile) => null;
            public string GetScriptFieldName(Field field, ref List<string> keywordNames, RecognitionResultSetBase ffResults, Profile profile) => null;
        }

        // Short date mode turns a full date into month and year, for years of this decade as for older ones.
        [Fact]
        public void ShortDateTurnsCurrentDatesIntoMonthAndYear()
        {
            string Shorten(string text)
            {
                var date = new RecognitionResult { ItemName = "Date", Text = text };
                new NormalizeDate { FieldName = "Date", ShortDate = true, PreReconizedResults = new List<RecognitionResult[]> { new[] { date } } }.Improve();
                return date.Text;
            }

            Assert.Equal("03.2024", Shorten("12.03.2024"));
            Assert.Equal("03.2024", Shorten("12.03.24"));
        }

        // A tax number read after its label is rebuilt from the number alone.
        [Fact]
        public void TaxNumberAfterALabelIsRebuiltFromTheNumber()
        {
            var improvement = new TaxNoImprovement { LCID = 7177 };
            improvement.Results.AddResult(new RecognitionResult { ItemName = "TaxNo", Text = "St.-Nr. 1234/567890/12", Page = 1 });

            improvement.Improve();

            Assert.Equal("1234/567890/12", improvement.Results.GetResult("TaxNo", 1).Text);
        }

        // A currency word found in lower case is cut from the amount as one in capitals is.
        [Fact]
        public void LowerCaseCurrencyWordIsCutFromTheAmount()
        {
            var amount = new RecognitionResult { Text = "12,50 eur" };

            CurrencyFinder.CorrectAmountResult(amount, Currency.Euro);

            Assert.Equal("12,50", amount.Text.Trim());
        }

        // The city read next to a known zip code whose sound code matches the table's is corrected, and the
        // improvement reports the sound-code hit, which the sorter scores.
        [Fact]
        public void CityMatchedBySoundCodeIsASoundexHit()
        {
            string folder = Path.Combine(Path.GetTempPath(), "106-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var city = new RecognitionResult { ItemName = "City", Text = "Munchen", LinkedOcrItem = new OcrItem { Text = "Munchen" } };
                using (var connection = new VistaDBConnection("Data Source=" + Path.Combine(folder, "cities.vdb3")))
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    command.CommandText = "CREATE TABLE CITY (Zip NVARCHAR(10), City NVARCHAR(50), AlterCity NVARCHAR(50), Soundex NVARCHAR(10)); " +
                        "INSERT INTO CITY VALUES ('80331', 'MÜNCHEN', 'MUENCHEN', '" + city.LinkedOcrItem.OcrSoundex + "')";
                    command.ExecuteNonQuery();
                }
                var source = new VistaDBValidation { Path = "\\cities.vdb3", Identifier = Guid.NewGuid(), ScriptPath = folder };
                source.Initialize();
                var zip = new RecognitionResult { ItemName = "Zip", Text = "80331" };
                var improvement = new ZipCityImprovement { ZipFieldName = "Zip", CityFieldName = "City", FuzzySearchType = FuzzyType.Soundex, ConnectionIdentifier = source.Identifier };
                improvement.DataConnections = new object[] { source };

                var result = improvement.Improve(new List<RecognitionResult[]> { new[] { zip, city } });

                Assert.True(result.Succeed);
                Assert.Equal(FuzzyType.Soundex, result.FuzzyType);
                Assert.Equal("MÜNCHEN", city.Text.ToUpper());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // Free-form results without a field table give the net field its default script name.
        [Fact]
        public void NetFieldOfResultsWithoutFieldTableGetsItsDefaultName()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Rebind<IFreeFormFieldMapper>().ToConstant(new NoScriptNameMapping());
            var keywords = new List<string>();

            var name = FreeFormNameMapper.GetScriptFieldName(new Field(1) { InternalName = "Net", Name = "Net" }, ref keywords,
                new RecognitionResultSetBase { Fields = null }, new Profile { Id = 1, Name = "Default" });

            Assert.Equal("NetCash", name);
        }

        // A result learned from free-form XML takes the auto-learning text as its learning value when no validated
        // cloud text exists.
        [Fact]
        public void LearningValueFallsBackToAutoLearningTextWithoutCloudText()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            var field = new Field(10) { Name = "Description", InternalName = "Description" };
            var supplierField = new Field(11) { Name = "SupplierRefId", InternalName = "SupplierRefId" };
            H40ServiceFake<IFieldService>.Bind((m, a) => m == nameof(IFieldService.GetFieldByInternalName) ? supplierField : m == nameof(IFieldService.TryGetField) ? field : null);
            Kernel.Instance.Rebind<IFreeFormFieldMapper>().ToConstant(new NoScriptNameMapping());
            H40ServiceFake<IProfileService>.Bind((m, a) => m == nameof(IProfileService.GetRelevantFieldsForProfile) ? new List<Field>() : null);
            H40ServiceFake<ILogService>.Bind();
            var document = new RecognitionDocument { ArchiveId = "A1", ClientId = 1 };
            document.GetOrCreatePage(1).Results[10] = new List<RecognitionResult>
            {
                new RecognitionResult { FieldId = 10, FieldName = "Description", Text = "Reparatur Tür", InternalValue = "Reparatur Tür", Page = 1,
                    RecognitionSource = RecognitionSource.AutoLearning, Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Keywords) }
            };
            var learned = new RecognitionResult { FieldId = 10, FieldName = "Description", InternalNameOfField = "Description", Text = "Reparatur", Page = 1,
                RecognitionSource = RecognitionSource.FreeformXml, Validity = new ValidityContainer(ValidityState.NotValidated, ValiditySource.Keywords) };
            document.AddFinalResult(learned);

            new PrototypeMerger().PrepareResultsForStatistic(document, new Profile { Id = 1, Name = "Default" });

            Assert.Equal("Reparatur Tür", learned.LearningValue);
        }
    }
}
