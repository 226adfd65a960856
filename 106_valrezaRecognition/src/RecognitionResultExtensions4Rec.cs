/*
 * Extension methods on RecognitionResult that fit one recognized field into its surroundings. One
 * re-registers the result as an array item when the result set's configuration marks its field as
 * multi-field. Others copy it into a logging Fieldresult, split its text into configured sub-field
 * results, and overwrite its name and ids from a Field. The methods share no state and work only
 * on their arguments.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Data.Logging;
using valreza.Learning.Domain.Entities.Recognition;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using valreza.Recognition.Learning;
using System;
using System.Collections.Generic;

namespace valreza.Recognition
{
    public static class RecognitionResultExtensions4Rec
    {
        public static void ValidateAgainstFieldConfiguration(this RecognitionResult result, RecognitionResultSet resultSet)
        {
            if (resultSet != null && resultSet.FieldConfigurationSet != null)
            {
                // When the configuration lookup yields null, the result is left unchanged.
                FieldConfiguration fc = resultSet.FieldConfigurationSet[result.FieldName];
                if (fc != null)
                {
                    if (fc.MultiField)
                    {
                        // The existing entry for this field and page is removed before the result
                        // is re-added. On re-adding, it carries an array index taken from the set
                        // for the configured item name, and an array name equal to its field name.
                        resultSet.RemoveResult(result.FieldName, result.Page);
                        result.ArrayIndex = resultSet.GetNextIndex(fc.ItemName);
                        result.ArrayName = result.FieldName;
                        result.MultiField = true;
                        resultSet.AddResult(result, false);
                    }
                }
            }
        }

        public static Fieldresult ToLoggingFieldresult(this RecognitionResult result)
        {
            Fieldresult fieldresult =        new Fieldresult();
            // Identifier and ArrayIndex are always set, wrapped as nullable values. Region is
            // logged in its string form.
            fieldresult.Identifier =         new Guid?(result.Identifier);
            fieldresult.Region =             result.Region.ToString();
            fieldresult.Fieldvalue =         result.Text;
            fieldresult.Fieldname =          result.FieldName;
            fieldresult.Page =               result.Page;
            fieldresult.Arrayname =          result.ArrayName;
            fieldresult.Arrayindex =         new int?(result.ArrayIndex);
            fieldresult.Multifield =         result.MultiField;
            return fieldresult;
        }

        public static List<RecognitionResult> SplitToSubFields(this RecognitionResult result, FieldInternal internalField)
        {
            // Returns null, not an empty list, when internalField or its SubFields is null.
            List<RecognitionResult> recognitionResultList = null;
            if (internalField != null && internalField.SubFields != null)
            {
                recognitionResultList = new List<RecognitionResult>();
                foreach (FieldInternal subField in internalField.SubFields)
                {
                    // Every character of the separator counts as a split point. Position is
                    // 1-based: with text "A;B;C" and separator ";", Position 2 gives "B", while
                    // Position 0 or 4 is skipped.
                    string[] strArray = result.Text.Split(subField.Seperator.ToCharArray());
                    if (subField.Position <= strArray.Length && subField.Position > 0)
                    {
                        // Each sub-result takes the sub-field's id and name, keeps the parent's
                        // validity, page and region, and is marked KeywordSubfield.
                        RecognitionResult recognitionResult = new RecognitionResult(result.RecognitionSource, subField.Id, subField.Name, null);
                        recognitionResult.Text = strArray[subField.Position - 1];
                        recognitionResult.Validity = result.Validity;
                        recognitionResult.RecognitionType = RecognitionType.KeywordSubfield;
                        recognitionResult.Page = result.Page;
                        recognitionResult.Region = result.Region;
                        recognitionResultList.Add(recognitionResult);
                    }
                }
            }
            return recognitionResultList;
        }

        public static void UpdateByFieldData(this RecognitionResult recognitionResult, Field field)
        {
            // Both arguments are required; only the name, id and internal name are overwritten.
            if (recognitionResult == null) throw new ArgumentNullException("recognitionResult");
            if (field == null) throw new ArgumentNullException("field");

            recognitionResult.FieldName = field.Name;
            recognitionResult.FieldId = field.Id;
            recognitionResult.InternalFieldName = field.InternalName;
        }
    }
}
