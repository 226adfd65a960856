/*
 * Compares completed field values with recognized document fields, and recognized document
 * containers with current ones, using each field's display format where one is configured. The
 * dictionary overloads check both directions: every completed key must match a recognized field,
 * and every recognized non-supplier field must match a completed value. Without a result
 * collection they stop at the first mismatch; with one, they keep going and record each mismatch.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Constants;
using valreza.Learning.Domain.Entities.CI;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Services
{
    public class RecognitionAndCompletionChecker
    {

        /// <summary>
        /// Passes a null result, so this returns false at the first mismatch and collects no
        /// details.
        /// </summary>
        public bool AreEqual(IDictionary<string, string> completedValues, DocumentContainer DocumentContainer)
        {
            ICollection<RecognitionAndCompletionCheckResult> result = null;
            return AreEqual(completedValues, DocumentContainer.FieldCollection, ref result);
        }

        public bool AreEqual(IDictionary<string, string> completedValues, IDictionary<string, DocumentField> recognizedValues)
        {
            ICollection<RecognitionAndCompletionCheckResult> result = null;
            return AreEqual(completedValues, recognizedValues, ref result);
        }

        /// <summary>
        /// The caller must pass a non-null collection in result to get every mismatch; with null,
        /// the first mismatch ends the check.
        /// </summary>
        public bool AreEqual(IDictionary<string, string> completedValues, IDictionary<string, DocumentField> recognizedValues, ref ICollection<RecognitionAndCompletionCheckResult> result)
        {
            bool retVal = true;
            bool allEqual = true;
            foreach (KeyValuePair<string, string> completedValue in completedValues)
            {
                if (recognizedValues.ContainsKey(completedValue.Key))
                {
                    DocumentField recognizedValue = recognizedValues[completedValue.Key];
                    
                    // This first pass compares an internal value using the display format, and
                    // plain text otherwise.
                    if (recognizedValue.InternalValue != null) retVal = AreEqual(completedValue.Value, recognizedValue);
                    else retVal = recognizedValue.Text.Equals(completedValue.Value);
                }
                else
                {
                    // A completed key with no recognized field counts as a mismatch.
                    retVal = false; 
                }

                if (!retVal)
                {
                    allEqual = false;
                    // First-pass mismatches are flagged as NotRecognized.
                    if (result != null) result.Add(new RecognitionAndCompletionCheckResult(completedValue.Key, true, false));
                    else
                    {
                        break;
                    }
                }
            }

            // Without a collection, there is nothing more to learn once a mismatch is found, so
            // the second pass is skipped.
            if (!allEqual && result == null) return false;

            foreach (DocumentField recognizedValue in recognizedValues.Values)
            {
                // Supplier fields are skipped in both the comparison and the mismatch list.
                if (SupplierConstantFieldNames.IsSupplierField(recognizedValue.FieldName))
                {
                    // supplier fields do not exist in completion domainmodel
                }
                else
                {  
                    // The lookup uses the field's FieldName, not the dictionary key it is stored
                    // under.
                    if (completedValues.ContainsKey(recognizedValue.FieldName))
                    {
                        string completedValue = completedValues[recognizedValue.FieldName];

                        retVal = AreEqual(completedValue, recognizedValue);
                    }
                    else
                    {
                        retVal = false;
                    }

                    if (!retVal)
                    {
                        allEqual = false;
                        // Second-pass mismatches are flagged as NotCompleted, so a field that
                        // differs can appear twice, once from each pass.
                        if (result != null) result.Add(new RecognitionAndCompletionCheckResult(recognizedValue.FieldName, false, true));
                        else
                        {
                            break;
                        }
                    }
                }
            }

            return allEqual;
        }

        /// <summary>
        /// If the field has a positive id and a display setting, both values are parsed with its
        /// format, and the parsed objects are compared. If that fails or there is no setting, the
        /// recognized value's string form is compared with the completed string.
        /// </summary>
        private static bool AreEqual(string completedValue, DocumentField documentField)
        {
            bool retVal = false;
            int fieldId = documentField.FieldId;

            object recognizedValue = documentField.InternalValue ?? documentField.Text;

            if (fieldId > 0)
            {
                var doctypeDisplaySetting =
                                   CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(fieldId);

                if (doctypeDisplaySetting != null)
                {
                    Format format = doctypeDisplaySetting.DisplayFormat;

                    retVal = Equals(format.FormatProvider.Parse(recognizedValue), format.FormatProvider.Parse(completedValue));
                }
            }

            if (!retVal)
            {
                retVal = Equals(recognizedValue.ToString(), completedValue);
            }

            return retVal;
        }

        /// <summary>
        /// Checks every field of the current container against the recognized container's field
        /// with the same key; extra recognized fields are ignored. An empty current collection
        /// returns false, because retVal starts false and the loop never runs.
        /// </summary>
        public bool AreEqual(DocumentContainer recognizedDocumentContainer, DocumentContainer currentDocumentContainer)
        {
            bool retVal = false;

            foreach (KeyValuePair<string, DocumentField> currentDocumentField in currentDocumentContainer.FieldCollection)
            {
                DocumentField recognizedDocumentField = null;

                if (recognizedDocumentContainer.FieldCollection.ContainsKey(currentDocumentField.Key))
                {
                    recognizedDocumentField = recognizedDocumentContainer.FieldCollection[currentDocumentField.Key];
                }
                else
                {
                    retVal = false;
                    break;
                }

                // The current field is passed as the first argument; the comparison gives the same
                // answer either way, because it requires equal field ids.
                retVal = AreEqual(currentDocumentField.Value, recognizedDocumentField);

                if (!retVal)
                {
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Fields with different ids never match. When a format exists, "0" on one side and empty
        /// on the other count as equal, and otherwise the parsed values are compared. If that
        /// fails, both values are compared as strings, with null treated as "", so two empty fields
        /// match.
        /// </summary>
        private bool AreEqual(DocumentField recognizedDocumentContainer, DocumentField currentDocumentContainer)
        {
            bool retVal = false;

            int fieldId = recognizedDocumentContainer.FieldId;

            if (fieldId != currentDocumentContainer.FieldId) return false;

            var doctypeDisplaySetting = CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(fieldId);

            Format format = null;
            if (doctypeDisplaySetting != null) format = doctypeDisplaySetting.DisplayFormat;

            object recognizedValue = recognizedDocumentContainer.InternalValue ?? recognizedDocumentContainer.Text;
            object currentValue = currentDocumentContainer.InternalValue ?? currentDocumentContainer.Text;

            if (format != null)
            {
                var recognizedValueAsString = recognizedValue == null ? "" : recognizedValue.ToString();
                var currentValueAsString = currentValue == null ? "" : currentValue.ToString();

                if (recognizedValueAsString == "0" && string.IsNullOrEmpty(currentValueAsString))
                    retVal = true;
                if (currentValueAsString == "0" && string.IsNullOrEmpty(recognizedValueAsString))
                    retVal = true;

                if (!retVal)
                {
                    retVal = Equals(format.FormatProvider.Parse(recognizedValue), format.FormatProvider.Parse(currentValue));
                }
            }

            if (!retVal)
            {
                var recognizedValueAsString = recognizedValue == null ? "" : recognizedValue.ToString();
                var currentValueAsString = currentValue == null ? "" : currentValue.ToString();

                if (recognizedValueAsString == currentValueAsString)
                    retVal = true;

            }

            return retVal;
        }
    }
}
