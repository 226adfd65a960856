/*
 * Tests RecognitionDocumentConverter in both directions and DocumentFieldConverter for single
 * fields. The constructor binds service fakes that the converters consult for lookups: profile id
 * 3 maps to the name "Rechnung" and back, and field id 7 or name "Betrag" yields the Amount field.
 * Because xUnit builds a new test class instance per test, the bindings are renewed before each
 * one. A converter given only a name or only an id fills in the other side from these services.
 */
using System;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureThis.Common.Recognition;
using valreza.Completion.Converter;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.Completion.Converter.Tests
{
    public class CompletionConverterTests
    {
        /// <summary>
        /// Display name and internal name differ on purpose, so the tests can tell which one a
        /// converter copied into the container field.
        /// </summary>
        private static readonly Field Amount = new Field { Id = 7, Name = "Betrag", InternalName = "Amount" };

        public CompletionConverterTests()
        {
            // Answers both GetById(3) and GetByName("Rechnung") with the same profile; every other
            // call gets null. The && operators bind tighter than ||, so the two method checks stay
            // apart.
            ServiceFake<IProfileService>.Bind((m, a) =>
                m == "GetById" && (int)a[0] == 3 || m == "GetByName" && (string)a[0] == "Rechnung" ? new Profile { Id = 3, Name = "Rechnung" } : null);
            // Equals compares boxed arguments, so an int 7 matches by id and the string "Betrag"
            // matches by name, whichever overload is called.
            ServiceFake<IFieldService>.Bind((m, a) =>
                (m == "GetField" || m == "TryGetField") && (Equals(a[0], 7) || Equals(a[0], "Betrag")) ? Amount : null);
        }

        [Fact]
        public void RecognitionDocumentBecomesContainerWithProfileAndInternalNames()
        {
            var document = new RecognitionDocument { ProfileId = 3, ClientId = 12 };
            document.AddFinalResult(Amount, new RecognitionResult { FieldId = 7, FieldName = "Betrag", Text = "10,00", InternalValue = 10m });

            var container = new RecognitionDocumentConverter().Convert(document);

            Assert.Equal("Rechnung", container.Header.AssignedProfileName);
            Assert.Equal(12, container.Header.ClientId);
            Assert.Equal("10,00", container.FieldCollection["Betrag"].Text);
            Assert.Equal("Amount", container.FieldCollection["Betrag"].InternalNameOfField);
        }

        [Fact]
        public void ResultWithoutFieldIdGetsItsInternalNameByFieldName()
        {
            var document = new RecognitionDocument { ProfileId = 3 };
            // This result carries no FieldId, so the converter must resolve the field by its name,
            // which the fake answers for "Betrag".
            document.AddFinalResult(new RecognitionResult { FieldName = "Betrag", Text = "10,00" });

            var container = new RecognitionDocumentConverter().Convert(document);

            Assert.Equal("Amount", container.FieldCollection["Betrag"].InternalNameOfField);
        }

        [Fact]
        public void ContainerBecomesRecognitionDocumentWithProfileIdFromName()
        {
            var container = new DocumentContainer();
            container.Header.AssignedProfileName = "Rechnung";
            container.Header.DocumentId = Guid.NewGuid();
            container.DocumentFiles.Add(new DocumentContainerFile("scan.pdf"));
            // The container field has id 0. The id 7 asserted below must therefore come from the
            // field service looked up by name.
            container.FieldCollection["Betrag"] = new DocumentField(0, "Betrag", null) { Text = "10,00", InternalValue = 10m };

            var document = new RecognitionDocumentConverter().Convert(container);

            Assert.Equal(3, document.ProfileId);
            // Converting also writes the resolved profile id back into the container's header, so
            // the source container is changed too.
            Assert.Equal(3, container.Header.AssignedProfileId);
            Assert.Equal(container.Header.DocumentId.ToString(), document.ArchiveId);
            Assert.Equal("scan.pdf", document.OriginalFileName);
            Assert.Equal(7, document.Results["Betrag"].FieldId);
            Assert.Equal("Amount", document.Results["Betrag"].InternalNameOfField);
        }

        [Fact]
        public void FieldConversionSwapsLicensePlateFormatAndResetsCompletionValues()
        {
            var converter = new DocumentFieldConverter();
            var plate = new LicensePlateNoInternalFormat("M", "AB", "123", false, false, true);

            // The result names "Kennzeichen" but carries FieldId 7. The converted field is named
            // "Betrag", so the name comes from the field resolved by id, not from the result.
            var field = converter.Convert(new RecognitionResult { FieldId = 7, FieldName = "Kennzeichen", Text = "M-AB 123", InternalValue = plate });
            var back = converter.ConvertToRecognitionResult(Amount, field);

            // The plate value is swapped for the base type LicensePlateNoInternalFormatBase,
            // keeping its parts.
            var basePlate = Assert.IsType<LicensePlateNoInternalFormatBase>(field.InternalValue);
            Assert.Equal("AB", basePlate.IdentificationSignPart1);
            Assert.Empty(field.Alternatives);
            Assert.Equal("Betrag", back.FieldName);
            Assert.Equal("Betrag", field.FieldName);
            Assert.Null(back.CompletionText);
            // The internal value goes back by reference, not as a copy.
            Assert.Same(field.InternalValue, back.InternalValue);
        }
    }
}
