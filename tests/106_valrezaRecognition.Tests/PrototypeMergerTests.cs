using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.LearningSolution.PrototypeMergingAndValidation;
using Xunit;

namespace valreza.Recognition.Tests
{
    public class PrototypeMergerTests
    {
        /// <summary>
        /// Merging the results of all recognition sources into the document's final fields, as RecognitionManager
        /// does after the validation: of the candidates of a field on the pages, the one the validation found safe
        /// wins over one not yet validated. The learning services that read the database answer through fakes.
        /// </summary>
        [Fact]
        public void TheSafeResultOfAFieldBecomesItsFinalResult()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            var field = new Field(10) { Name = "Description", InternalName = "Description" };
            H40ServiceFake<IProfileService>.Bind((m, a) => m == nameof(IProfileService.GetRelevantFieldsForProfile) ? new List<Field> { field } : null);
            H40ServiceFake<IFieldService>.Bind();
            H40ServiceFake<ILogService>.Bind();
            H40ServiceFake<INormalizationService>.Bind();
            var document = new RecognitionDocument { ArchiveId = "A1", ClientId = 1 };
            document.GetOrCreatePage(1).Results[10] = new List<RecognitionResult>
            {
                new RecognitionResult { FieldId = 10, FieldName = "Description", Text = "Reparatur", InternalValue = "Reparatur", Page = 1,
                    RecognitionSource = RecognitionSource.SenderTraining, Validity = new ValidityContainer(ValidityState.NotValidated, ValiditySource.Keywords) },
                new RecognitionResult { FieldId = 10, FieldName = "Description", Text = "Reparatur Tür vorn links", InternalValue = "Reparatur Tür vorn links", Page = 1,
                    RecognitionSource = RecognitionSource.Script, Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Keywords) }
            };

            new ValidationResultMerger().MergeFieldAndTableResults(document, new Profile { Id = 1, Name = "Default" });

            Assert.Equal("Reparatur Tür vorn links", document.GetFinalResult(field).Text);
        }
    }
}
