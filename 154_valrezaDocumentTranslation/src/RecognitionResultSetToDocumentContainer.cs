/*
 * Converts a RecognitionResultSet into a workflow DocumentContainer. The header id is parsed from
 * FileName, and the header name is OriginalFileName without its extension. Each document-level
 * field becomes a DocumentField flagged as required for export. Page results become DocumentPages
 * keyed by page number, each field wrapped in a one-element list.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition;
using valreza.Workflow.Core;
using System;

namespace valreza.DocumentTranslation
{
    public class RecognitionResultSetToDocumentContainer
    {
        public DocumentContainer Translate(RecognitionResultSet resultSet)
        {
            DocumentContainer container = new DocumentContainer();
            container.Header = new DocumentHeader();
            // Guid.Parse throws if FileName is null or not GUID text, so the set must carry its id
            // in FileName.
            container.Header.DocumentId =  Guid.Parse( resultSet.FileName);

            // Drops both directory and extension, e.g. "in/scan.pdf" becomes "scan".
            container.Header.DocumentName = System.IO.Path.GetFileNameWithoutExtension(resultSet.OriginalFileName);
            container.FieldCollection = new System.Collections.Generic.Dictionary<string, DocumentField>();
            foreach (var field in resultSet.Fields)
            {
                // Dictionary.Add throws on a key that is already present; InternalValue is stored
                // typed as object.
                container.FieldCollection.Add(field.Key, new DocumentField {
                    FieldName = field.Value.FieldName,
                    Text = field.Value.Text,
                    RequiredForExport = true,
                    InternalValue = (object) field.Value.InternalValue
                });
            }
            container.PageCollection = new System.Collections.Generic.Dictionary<int, DocumentPage>();
            foreach (var page in resultSet.PageResults)
            {
                DocumentPage dPage = new DocumentPage();
                dPage.Page = page.Key;
                foreach (var field in page.Value)
                {
                    // Every field gets a fresh list holding exactly one DocumentField, and Add
                    // throws if that key already exists on the page.
                    dPage.FieldCollection.Add(field.Key, new System.Collections.Generic.List<DocumentField>());
                    dPage.FieldCollection[field.Key].Add(new DocumentField {
                        FieldName = field.Value.FieldName,
                        Text = field.Value.Text,
                        RequiredForExport = true,
                        InternalValue = (object) field.Value.InternalValue
                    });
                }
                // The page key and dPage.Page are the same number, so lookups by key and by the
                // page's own field agree.
                container.PageCollection.Add(page.Key, dPage);
            }

            return container;

        }
    }
}
