/*
 * Checks the translators between the recognition model and the document container in both
 * directions. The constructor binds the field service to a delegate that knows only Barcode (id 5)
 * and Amount (id 7, named Betrag), so a lookup of any other field answers null. The first test
 * translates a recognition document, edits the container as a user would and writes it back; the
 * second translates a recognition result set.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.DocumentTranslation.Tests
{
    public class DocumentTranslationTests
    {
        private static readonly Field Barcode = new Field { Id = 5, Name = "Barcode", InternalName = "Barcode" };
        private static readonly Field Amount = new Field { Id = 7, Name = "Betrag", InternalName = "Amount" };

        public DocumentTranslationTests()
        {
            // && binds tighter than || and ?: binds loosest, so Barcode answers
            // GetFieldByInternalName("Barcode") or GetField(5), and Amount answers GetField or
            // TryGetField given either 7 or "Betrag".
            ServiceFake<IFieldService>.Bind((m, a) =>
                m == "GetFieldByInternalName" && Equals(a[0], "Barcode") || m == "GetField" && Equals(a[0], 5) ? Barcode
                : (m == "GetField" || m == "TryGetField") && (Equals(a[0], 7) || Equals(a[0], "Betrag")) ? Amount : null);
        }

        [Fact]
        public void RecognitionDocumentBecomesContainerAndUserCorrectionsGoBack()
        {
            var id = Guid.NewGuid();
            var document = new RecognitionDocument { ArchiveId = id.ToString(), ClientId = 4 };
            document.AddFinalResult(Barcode, new RecognitionResult { FieldId = 5, FieldName = "Barcode", Text = "BC-1" });
            // The amount carries a recognition date an hour old, while the correction below gets
            // the current time.
            document.AddFinalResult(Amount, new RecognitionResult { FieldId = 7, FieldName = "Betrag", Text = "10,00", InternalValue = 10m, RecognitionDate = DateTime.Now.AddHours(-1) });
            IRecognitionDocumentToDocumentContainer translator = new RecognitionDocumentToDocumentContainer();

            var container = translator.Translate(document, new Profile { Id = 3, Name = "Rechnung" });

            // The archive id string is parsed back into the header's Guid.
            Assert.Equal(id, container.Header.DocumentId);
            Assert.Equal(4, container.Header.ClientId);
            Assert.Equal("Rechnung", container.Header.AssignedProfileName);
            Assert.Equal("BC-1", container.Barcode);
            // Container fields are keyed by the field name Betrag and keep the field's
            // InternalName.
            Assert.Equal("Amount", container.FieldCollection["Betrag"].InternalNameOfField);

            container.FieldCollection["Betrag"].Text = "12,00";
            container.FieldCollection["Betrag"].RecognitionDate = DateTime.Now;
            // A field the recognition never produced, with FieldId -1, must still come back into
            // the document.
            container.FieldCollection["Neu"] = new DocumentField { FieldName = "Neu", FieldId = -1 };
            container.AllValid = true;
            new RecognitionDocumentToDocumentContainer().WriteBackToRecognitionDocument(container, document);

            Assert.Equal("12,00", document.Results["Betrag"].Text);
            // The added field returns marked as a web correction, and the container's AllValid
            // arrives as AllSafe on the document.
            Assert.Equal(RecognitionSource.WebCorrection, document.Results["Neu"].RecognitionSource);
            Assert.True(document.AllSafe);
        }

        [Fact]
        public void ResultSetBecomesContainerNamedAfterTheOriginalFile()
        {
            var id = Guid.NewGuid();
            var resultSet = new RecognitionResultSet { FileName = id.ToString(), OriginalFileName = "in/scan.pdf" };
            resultSet.Fields.Add("Betrag", new RecognitionResult { FieldName = "Betrag", Text = "10,00", InternalValue = 10m });
            resultSet.PageResults[2] = new System.Collections.Generic.Dictionary<string, RecognitionResult> { ["Betrag"] = new RecognitionResult { FieldName = "Betrag", Text = "10,00" } };

            var container = new RecognitionResultSetToDocumentContainer().Translate(resultSet);

            Assert.Equal(id, container.Header.DocumentId);
            // The document name is the original file name without folder and extension:
            // in/scan.pdf gives scan.
            Assert.Equal("scan", container.Header.DocumentName);
            Assert.Equal(10m, container.FieldCollection["Betrag"].InternalValue);
            // Page results go to the page with the same number, as a list per field name.
            Assert.Equal("10,00", container.PageCollection[2].FieldCollection["Betrag"][0].Text);
        }
    }
}
