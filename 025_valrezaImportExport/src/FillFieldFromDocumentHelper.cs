/*
 * Writes a text and internal value into a document field found or created by internal name,
 * applying the learning field's metadata and length limit when the field service knows the field.
 * The field is located in order: through the learning field, by name in the container, or as a new
 * field registered in FieldCollection.
 */
namespace valreza.ImportExport
{
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Workflow.Core;

    public static class FillFieldFromDocumentHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FillFieldFromDocumentHelper));

        public static DocumentField CreateAndFill(string internalName, string text, object internalValue, DocumentContainer container, ValidityContainer validity = null, bool onlyIfEmpty = false, bool trimText = false)
        {
            if (trimText) text = text?.Trim();
            var fieldService = Kernel.Instance.TryGet<IFieldService>();
            var learningField = fieldService?.GetFieldByInternalName(internalName);
            // Without a learning field the internal name serves as the field name and the ID is 0.
            var formalParserFieldName = learningField != null ? learningField.Name : internalName;
            var formalParserFieldId = learningField != null ? learningField.Id : 0;
            DocumentField documentField = null;
            if (learningField != null)
            {
                documentField = container.GetOrCreateDocumentField(learningField);
            }
            if (documentField == null)
            {
                documentField = container.GetResultByInternalName(formalParserFieldName);
                if (documentField == null)
                {
                    documentField = new DocumentField(formalParserFieldId, formalParserFieldName, internalName);
                    container.FieldCollection[formalParserFieldName] = documentField;
                }
            }

            if (learningField != null)
            {
                documentField.FieldId = learningField.Id;
                documentField.InternalNameOfField = learningField.InternalName;
                // Amount fields are exempt from truncation. With a limit of 10, a 14-character
                // text keeps its first 10 characters and the internal value is replaced by that
                // shortened string.
                if (!learningField.IsAmountType())
                {
                    // The length is tested on the incoming text, and the shortened text then
                    // replaces both text and internal value.
                    if (text != null && text.Length > learningField.MaxValueLength)
                    {
                        _log.Warn("Reduced " + text + " to " + text.Substring(0, learningField.MaxValueLength) + " for " + internalName);
                        text = text.Substring(0, learningField.MaxValueLength);
                        internalValue = text;
                    }
                }
            }
            else
            {
                documentField.InternalNameOfField = internalName;
            }

            // With onlyIfEmpty, a filled field keeps its value and validity, though its ID and
            // internal name were already updated above.
            if (onlyIfEmpty && !documentField.IsEmpty)
            {
                return documentField;
            }

            if (documentField.Text != text) _log.Info("Write " + text + " to " + internalName);
            documentField.Text = text;
            documentField.InternalValue = internalValue;
            // A null validity becomes the default, so any earlier validity on the field is
            // overwritten.
            if (validity == null) validity = ValidityContainer.Default;
            documentField.Validity = validity;

            return documentField;
        }
    }
}
