/*
 * Extension helpers that create DocumentField entries in a document container and look them up.
 * AddRecognizedField copies recognition data into a new field, turns string alternatives and
 * RecognitionResult alternatives into nested DocumentFields through the recursive
 * CreateDocumentField, and registers the field with container.AddResult under its FieldName;
 * AddNonRecognizedField uses it to add an empty manual placeholder. Lookups by internal name go
 * through GetDocumentFieldByInternalName, which logs names not known to InternalNameFieldMapper,
 * while the other getters delegate to container methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Doctypes;

namespace valreza.Workflow.Core.Util
{
    public static class DocumentContainerUtils
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerUtils));

        /// <param name="container"></param>
        /// <param name="fieldName">DocumentField.FieldName</param>
        /// <param name="internalNameOfField"></param>
        public static void AddNonRecognizedField(this DocumentContainer container, string fieldName, int fieldId, int doctypeId, string internalNameOfField,
            bool forExport = true, bool forCompletion = true)
        {
            // Adds a placeholder with no recognition data: line and page 0, empty region and text,
            // null value, supplier -1, Manuell type with Export source, ReadNoAutomatic validity
            // and the Indexing stage. AddRecognizedField takes internalNameOfField before fieldId,
            // the reverse of this method's parameter order.
            AddRecognizedField(container, fieldName, internalNameOfField, fieldId, 0, 0, Rectangle.Empty, string.Empty, null, false, new ValidityContainer(ValidityState.ReadNoAutomatic, ValiditySource.Export),
                forExport, forCompletion, RecognitionType.Manuell, RecognitionSource.Export, -1, doctypeId, SecurityStageType.Indexing, null, null, null);
        }

        /// <summary>
        /// Copies a recognition result into a new field and recurses into its AlternativeResults,
        /// so alternatives of alternatives end up as nested Alternatives at matching depth. The
        /// supplier and the completion and export flags are passed down unchanged to every level.
        /// </summary>
        public static DocumentField CreateDocumentField(RecognitionResult recognitionResult, int supplierId, bool forCompletion, bool forExport)
        {
            var docField = new DocumentField();
            docField.Page = 1;
            docField.FieldId = recognitionResult.FieldId;
            docField.SupplierId = supplierId;
            docField.DoctypeId = recognitionResult.DoctypeId;
            // Any result with a doctype gets the shared name 'Dokumenttyp': DoctypeId 7 gives
            // 'Dokumenttyp', DoctypeId 0 keeps recognitionResult.FieldName. AddRecognizedField
            // applies the same rule.
            docField.FieldName = recognitionResult.DoctypeId > 0 ? "Dokumenttyp" : recognitionResult.FieldName;
            docField.InternalNameOfField = recognitionResult.InternalNameOfField;
            docField.FieldId = recognitionResult.FieldId;
            docField.OcrLine = recognitionResult.Line;
            docField.Page = recognitionResult.Page;
            docField.Region = recognitionResult.Region;
            docField.Text = recognitionResult.Text;
            docField.InternalValue = recognitionResult.InternalValue;
            docField.Dark = recognitionResult.Dark;
            docField.Validity = recognitionResult.Validity;
            docField.RecognitionSource = recognitionResult.RecognitionSource;
            docField.RequiredForCompletion = forCompletion;
            docField.RequiredForExport = forExport;
            docField.LookupViewResult = recognitionResult.LookupViewResult;
            docField.SecurityStageType = recognitionResult.SecurityStageType;

            if (recognitionResult.AlternativeResults != null)
            {
                foreach (var alternativeResult in recognitionResult.AlternativeResults)
                {
                    var documentField = CreateDocumentField(alternativeResult, supplierId, forCompletion, forExport);
                    docField.Alternatives.Add(documentField);
                }
            }

            return docField;
        }

        /// <summary>
        /// Builds the field from the given values the same way CreateDocumentField does from a
        /// RecognitionResult, attaches both kinds of alternatives, adds it to the container and
        /// returns it.
        /// </summary>
        public static DocumentField AddRecognizedField(this DocumentContainer container, string fieldName, string internalNameOfField, int fieldId, int recoLine,
            int recoPage, Rectangle recoRegion, string recoText, object internalValue, bool recoDark, ValidityContainer validity, bool forExport,
            bool forCompletion, RecognitionType recoType, RecognitionSource recognitionSource, int supplierId, int doctypeId, 
            SecurityStageType stageType, List<string> alternatives = null, LookupViewResultForCompletion lookupViewResult = null, List<RecognitionResult> alternativeResults = null)
        {
            DocumentField docField = new DocumentField();
            docField.Page = 1;
            docField.FieldId = fieldId;
            docField.SupplierId = supplierId;
            docField.DoctypeId = doctypeId;
            docField.FieldName = doctypeId > 0 ? "Dokumenttyp" : fieldName;
            docField.InternalNameOfField = internalNameOfField;
            docField.FieldId = fieldId;
            docField.OcrLine = recoLine;
            docField.Page = recoPage;
            docField.Region = recoRegion;
            docField.Text = recoText;
            docField.InternalValue = internalValue;
            docField.Dark = recoDark;
            docField.Validity = validity;
            docField.RecognitionSource = recognitionSource;
            docField.RequiredForCompletion = forCompletion;
            docField.RequiredForExport = forExport;
            docField.LookupViewResult = lookupViewResult;
            docField.SecurityStageType = stageType;

            // String alternatives replace Alternatives with a fresh list; blank or whitespace
            // entries are skipped. Each kept string becomes a light field carrying only name, ids,
            // text and source, never required for completion or export.
            if (alternatives != null)
            {
                docField.Alternatives = new List<DocumentField>();
                foreach (var alternative in alternatives)
                {
                    // Fill DocumentFields in Alternatives.
                    if (!string.IsNullOrWhiteSpace(alternative))
                    {
                        var df = new DocumentField();
                        df.FieldName = fieldName;
                        df.FieldId = fieldId;
                        df.SupplierId = supplierId;
                        df.DoctypeId = doctypeId;
                        df.Text = alternative;
                        df.RequiredForCompletion = false;
                        df.RequiredForExport = false;
                        df.RecognitionSource = recognitionSource;
                        docField.Alternatives.Add(df);
                    }
                }
            }

            if (alternativeResults != null)
            {
                foreach (var alternativeResult in alternativeResults)
                {
                    // A result that has its own alternatives is not added itself; its alternatives
                    // are added one level up, flattened, each with full data from
                    // CreateDocumentField.
                    if (alternativeResult.HasAnyAlternativeResults)
                    {
                        foreach (var alternativeAlternativeResults in alternativeResult.AlternativeResults)
                        {
                            var result = CreateDocumentField(alternativeAlternativeResults, supplierId, forCompletion, forExport);
                            docField.Alternatives.Add(result);
                        }
                        // Both lists are cleared on the caller's object, so after this call that
                        // RecognitionResult no longer carries its alternatives.
                        alternativeResult.AlternativeResults.Clear();
                        alternativeResult.Alternatives.Clear();
                    }
                    else
                    {
                        // A result without alternatives of its own is added as one alternative.
                        var documentField = CreateDocumentField(alternativeResult, supplierId, forCompletion, forExport);
                        docField.Alternatives.Add(documentField);
                    }
                }
            }

            // The container key is FieldName, so every doctype field is stored under
            // 'Dokumenttyp'.
            container.AddResult(docField.FieldName, docField);

            return docField;
        }

        /// <summary>
        /// Holt den Text (ValueExport) bzw, Value-Eigenschaft aus einem Feld über dessen internen Namen
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="internalNameOfField"></param>
        /// <returns></returns>
        public static string GetTextOfFieldByInternalName(this DocumentContainerBase doc, string internalNameOfField)
        {
            // A non-blank ExportValue of an IValueRow internal value wins over Text; a missing
            // field gives null.
            DocumentField df = GetDocumentFieldByInternalName(doc, internalNameOfField);
            if (df != null)
            {
                var iValueRow = df.InternalValue as IValueRow;
                if (iValueRow != null)
                {
                    if (!string.IsNullOrWhiteSpace(iValueRow.ExportValue))
                        return iValueRow.ExportValue;
                }
                return df.Text;
            }
            return null;
        }

        private static DocumentField GetDocumentFieldByInternalName(this DocumentContainerBase doc, string internalNameOfField)
        {
            // A container without a field collection gives null without any logging.
            if (doc.FieldCollection == null) return null;
            // The first field whose InternalNameOfField matches is taken; if several match, later
            // ones are ignored.
            var myField = doc.FieldCollection.Values.FirstOrDefault(x => x.InternalNameOfField == internalNameOfField);
            if (myField == null)
            {
                // A known internal name that is merely absent returns null quietly; only a name
                // unknown to InternalNameFieldMapper is logged as an error, and on a developer PC
                // it also breaks into an attached debugger.
                if (!InternalNameFieldMapper.GetAllInternalNames().Contains(internalNameOfField))
                {
                    string s = "Internal FieldName " + internalNameOfField + " is unknown";
                    _log.Error(s);

                    if (DebugTools.IsDeveloperPC())
                    {
                        DebugCTTools.BreakIfDebuggerIsAttached(s);
                    }
                }
            }

            return myField;
        }

        public static DocumentField GetOrCreateDocumentFieldByInternalFieldName(this DocumentContainerBase doc, string internalNameOfField)
        {
            return doc.GetOrCreateDocumentFieldByInternalName(internalNameOfField);
        }

        /// <summary>
        /// The field of that name or internal name, or null.
        /// </summary>
        public static DocumentField GetDocumentField(this DocumentContainerBase doc, string fieldNameOrInternalName)
        {
            return doc.GetResult(fieldNameOrInternalName);
        }

        /// <summary>
        /// The document's input type (company, person, credit card...) from its DocumentInputType property; Unknown if unset.
        /// </summary>
        public static DocumentInputType GetDocumentInputType(this DocumentContainerBase doc)
        {
            // Parsing ignores letter case, so a value differing from an enum member only in case
            // still matches; anything that does not parse yields Unknown.
            return Enum.TryParse(doc.DocumentInputType, true, out DocumentInputType documentInputType) ? documentInputType : valreza.CaptureThis.Common.Doctypes.DocumentInputType.Unknown;
        }

        private static DocumentField GetOrCreateDocumentFieldByInternalName(this DocumentContainerBase doc, string internalNameOfField, string fieldName = null, int fieldId = -1)
        {
            // Without a field collection this returns null instead of creating a field.
            if (doc.FieldCollection == null) return null;
            return doc.GetOrCreateDocumentField(internalNameOfField, fieldName, fieldId);
        }
    }
}
