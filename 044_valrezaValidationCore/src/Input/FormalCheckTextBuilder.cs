/*
 * Builds a comma-joined summary of formal-check results. For each status field it prefers the
 * final result of its text field and falls back to the status field itself. The second overload
 * sorts the field names by check priority and looks up their display names before calling the
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using Ninject;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;

namespace valreza.Validation.Core.Input
{
    public class FormalCheckTextBuilder
    {
        /// <summary>
        /// Fields with neither result are left out, but every field that is found adds an entry,
        /// possibly empty, so the output can hold empty items between commas. A bool status text
        /// becomes the TranslationKeys constant for a passed or failed check, an IValueRow value
        /// gives its non-blank Text, and anything else gives its raw text.
        /// </summary>
        public string GetFormalCheckTexts(RecognitionDocument recognitionDocument, IDictionary<string, string> usedResultFieldNames)
        {
            var results = new List<string>();

            foreach (var keyValue in usedResultFieldNames)
            {
                var internalNameOfField = keyValue.Key;
                var displayName = keyValue.Value;

                var fx = "";

                var internalTextFieldName = InternalNameFieldMapper.GetTextFieldForStatusField(internalNameOfField);
                var recognitionResult = recognitionDocument.GetFinalResultByInternalName(internalTextFieldName);
                if (recognitionResult == null)
                {
                    recognitionResult = recognitionDocument.GetFinalResultByInternalName(internalNameOfField);
                    if (recognitionResult == null)
                    {
                        continue;
                    }
                    // the field can have a boolean, bool text, other value
                    if (bool.TryParse(recognitionResult.Text, out var boolValue))
                    {
                        fx = boolValue ? TranslationKeys.Pruefung_Erfolgreich : TranslationKeys.Pruefung_NichtErfolgreich;
                    }
                    else if (recognitionResult.InternalValue is IValueRow)
                    {
                        var internalValueRow = recognitionResult.InternalValue as IValueRow;
                        if (!string.IsNullOrWhiteSpace(internalValueRow?.Text))
                        {
                            fx = internalValueRow?.Text;
                        }
                    }
                    else
                    {
                        fx = recognitionResult.Text;
                    }
                }
                else
                {
                    fx = recognitionResult.Text;
                }

                results.Add(fx);
            }

            var text = string.Join(",", results);

            return text;
        }

        public string GetFormalCheckTexts(RecognitionDocument recognitionDocument, IList<string> usedInternalNames, IFieldService fieldService)
        {
            string text = "";
            var usedResultFieldNames = new Dictionary<string, string>();
            // Names are inserted in priority order, which sets the order of the joined texts. A
            // name listed twice makes Dictionary.Add throw.
            usedInternalNames = usedInternalNames.OrderBy(InternalNameFieldMapper.GetCheckFieldPriority).ToList();

            foreach (var internalName in usedInternalNames)
            {
                var field = fieldService.GetFieldByInternalName(internalName);
                usedResultFieldNames.Add(internalName, field.DisplayName);
            }
            text = GetFormalCheckTexts(recognitionDocument, usedResultFieldNames);
            return text;
        }
    }
}
