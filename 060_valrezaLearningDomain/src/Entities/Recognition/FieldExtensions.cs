using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Parser;
using valreza.Learning.Domain.Entities.CI;
using valreza.Workflow.Core;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// Class with <see cref="Field"/> extensions.
    /// </summary>
    public static class FieldExtensions
    {
        /// <summary>
        /// Creates the result. Copies the data of the <paramref name="documentField"/> into a new <see cref="RecognitionResult"/>
        /// </summary>
        /// <param name="documentField">The document field.</param>
        /// <returns>A new recogniton result</returns>
        public static RecognitionResult CreateResult(this DocumentField documentField)
        {
            var result = new RecognitionResult();
            // Every other member is assigned by reference or value as it stands; Region and Page
            // keep the same coordinates as the document field.
            result.FieldId = documentField.FieldId;
            result.FieldName = documentField.FieldName;
            result.InternalNameOfField = documentField.InternalNameOfField;
            result.InternalValue = documentField.InternalValue;
            result.Text = documentField.Text;
            result.DoctypeId = documentField.DoctypeId;
            result.Region = documentField.Region;
            result.Page = documentField.Page;
            result.RecognitionSource = documentField.RecognitionSource;
            // Validity is copied rather than shared, so changing the result's validity leaves the
            // source document field untouched.
            result.Validity = documentField.Validity.Copy();
            result.ClientId = documentField.ClientId;
            return result;
        }

        /// <summary>
        /// Gets the formats.
        /// </summary>
        /// <returns>A List of formats</returns>
        public static IList<Format> GetFormats(this Field field)
        {
            // The capacity of 250 is only a preallocation hint; more formats still fit and fewer
            // leave unused slots.
            var formats = new List<Format>(250);
            // Only field types that are FormatFieldType instances contribute, so a field with the
            // Format category but another type adds nothing here even though IsFormatField returns
            // true for it.
            var formatFieldTypes = field.FieldTypes.OfType<FormatFieldType>();
            foreach (var formatFieldType in formatFieldTypes)
            {
                // Duplicates are kept: a format assigned to two field types appears twice in the
                // list.
                formats.AddRange(formatFieldType.AssignedFormats);
            }

            return formats;
        }

        /// <summary>
        /// Gets the special formats.
        /// </summary>
        /// <returns>A List of special formats</returns>
        public static IList<SpecialFormat> GetSpecialFormats(this Field field)
        {
            var specialFormats = new List<SpecialFormat>(250);
            // Like GetFormats, only SpecialFormatFieldType instances contribute, and duplicates
            // across field types are kept.
            var formatFieldTypes = field.FieldTypes.OfType<SpecialFormatFieldType>();
            foreach (var formatFieldType in formatFieldTypes)
            {
                specialFormats.AddRange(formatFieldType.AssignedSpecialFormats);
            }

            return specialFormats;
        }

        /// <summary>
        /// Determines whether the specified field is a regex field.
        /// </summary>
        /// <param name="field">The field to check.</param>
        /// <returns>true if field is regex</returns>
        public static bool IsRegexField(this Field field)
        {
            // The match is on the field's internal name with exact, case-sensitive string
            // equality; field types are not consulted, and a null name yields false.
            bool result = false;
            if (field.InternalName == "Custom") result = true;
            if (field.InternalName == "Sentence") result = true;
            if (field.InternalName == "InvoiceNumber") result = true;
            if (field.InternalName == "Description") result = true;
            if (field.InternalName == "JobNumber") result = true;
            if (field.InternalName == "ReleaseNumber") result = true;
            if (field.InternalName == "CarModel") result = true;
            if (field.InternalName == "CarModelVariant") result = true;
            if (field.InternalName == "CarEquipmentText") result = true;
            if (field.InternalName == "CarSpecialEqipmentText") result = true;
            // This name is checked twice in a row, so the second test never changes the result.
            if (field.InternalName == "CarSpecialEqipmentText") result = true;

            return result;
        }

        /// <summary>
        /// Determines whether this instance is format field.
        /// If field is a doctype-field then this field cannot offer any formats.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>true if field is a format field</returns>
        public static bool IsFormatField(this Field field)
        {
            if (field == null) return false;
            // A doctype field is never a format field, whatever field types it carries.
            if (field.IsDoctypeField) return false;
            // Either test suffices: the field type's category is Format, or the field type object
            // is a FormatFieldType.
            bool result = field.FieldTypes.Any(x => x.Category.Category == ValueObjects.CI.FieldTypeCategory.FieldTypeCategoryEnum.Format)
                          || field.FieldTypes.Any(x => x is FormatFieldType);
            return result;
        }

        /// <summary>
        /// Determines whether this instance is special format field.
        /// If field is a doctype-field then this field cannot offer any special-formats.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>true if field is a special format field</returns>
        public static bool IsSpecialFormatField(this Field field)
        {
            if (field == null) return false;
            // A doctype field is never a special format field, whatever field types it carries.
            if (field.IsDoctypeField) return false;
            bool result = field.FieldTypes.Any(x => x.Category.Category == ValueObjects.CI.FieldTypeCategory.FieldTypeCategoryEnum.SpecialFormat)
                          || field.FieldTypes.Any(x => x is SpecialFormatFieldType);
            return result;
        }

        /// <summary>
        /// Determines whether the specified field has a fieldtype with the specified internal name.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="internalName">Name of the internal.</param>
        /// <returns>true if field has fieldtype with internal name</returns>
        /// <exception cref="System.ArgumentNullException">if internalName is null</exception>
        public static bool HasFieldtypeWithInternalName(this Field field, string internalName)
        {
            // An empty name is rejected with the same exception as null, so callers cannot test
            // for an empty internal name.
            if (string.IsNullOrEmpty(internalName)) throw new ArgumentNullException(nameof(internalName));
            // Field types with a null internal name are skipped, and the comparison is ordinal and
            // case-sensitive.
            var result = field.FieldTypes.Any(v => v.InternalName != null && v.InternalName.Equals(internalName, StringComparison.Ordinal));
            return result;
        }

        /// <summary>
        /// Creates the result.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="textValue">The text value.</param>
        /// <param name="page">The page.</param>
        /// <param name="region">The region.</param>
        /// <param name="clientId">The client id.</param>
        /// <param name="internalValue">The internal value.</param>
        /// <param name="synonym">The synonym.</param>
        /// <param name="item">The OCR item.</param>
        /// <returns>the recognition result</returns>
        public static RecognitionResult CreateResult(this Field field, string textValue, int page, Rectangle region, int clientId, object internalValue, string synonym = "", OcrItem item = null)
        {
            // The source is always Workflow here, whatever produced the value.
            var result = new RecognitionResult(RecognitionSource.Workflow, field.Id, field.Name, field.InternalName);
            result.ValueType = field.GetValueType();
            result.LinkedOcrItem = item;
            result.Page = page;
            result.Region = region;
            // ScaledRegion starts equal to Region; nothing here scales it.
            result.ScaledRegion = region;
            result.Synonym = synonym;
            result.ClientId = clientId;
            // An IValueRow replaces the given text with its DisplayValue, so textValue is ignored
            // in that case.
            IValueRow valueRow = internalValue as IValueRow;
            if (valueRow != null)
            {
                result.InternalValue = valueRow;
                result.Text = valueRow.DisplayValue;
            }
            else
            {
                result.InternalValue = internalValue;
                result.Text = textValue;
            }

            return result;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentField"/> with the specified data.
        /// </summary>
        /// <param name="field">The field related to the documentfield.</param>
        /// <param name="textValue">The text.</param>
        /// <param name="page">The page.</param>
        /// <param name="region">The region.</param>
        /// <param name="clientId">The client id.</param>
        /// <param name="internalValue">The internal value.</param>
        /// <param name="validity">The value validity.</param>
        /// <param name="source">The source.</param>
        /// <param name="synonym">The synonym.</param>
        /// <returns>The new instance of <see cref="DocumentField"/>.</returns>
        public static DocumentField CreateDocumentField(
                                                        this Field field,
                                                        string textValue,
                                                        int page,
                                                        Rectangle region,
                                                        int clientId,
                                                        object internalValue,
                                                        ValidityContainer validity,
                                                        RecognitionSource source,
                                                        string synonym = "")
        {
            // The synonym parameter is accepted but never stored on the document field.
            var result = new DocumentField();
            // Validity is stored as given, not copied, so the new document field shares it with
            // the caller.
            result.Validity = validity;
            result.InternalValue = internalValue;
            result.ClientId = clientId;
            result.Region = region;
            result.Page = page;
            result.Text = textValue;
            result.RecognitionSource = source;
            result.FieldId = field.Id;
            result.FieldName = field.Name;
            result.InternalNameOfField = field.InternalName;
            return result;
        }

        /// <summary>
        /// The container's field for <paramref name="field"/>, created from its internal name, name and id if missing.
        /// </summary>
        public static DocumentField GetOrCreateDocumentField(this DocumentContainerBase container, Field field)
        {
            return container.GetOrCreateDocumentField(field.InternalName, field.Name, field.Id);
        }

        /// <summary>
        /// The container's field for <paramref name="field"/> by its internal name, or null.
        /// </summary>
        public static DocumentField GetDocumentField(this DocumentContainerBase container, Field field)
        {
            return container.GetResultByInternalName(field.InternalName);
        }

        /// <summary>
        /// Decimal value.
        /// </summary>
        /// <param name="documentField">The document field.</param>
        /// <returns>a decimal value</returns>
        public static decimal? DecimalValue(this DocumentField documentField)
        {
            // A non-null InternalValue takes precedence; Text is parsed only when there is no
            // internal value, even if the internal value fails to parse.
            if (documentField.InternalValue != null)
                return DecimalNullParser.Parse(documentField.InternalValue);
            return DecimalNullParser.Parse(documentField.Text);
        }

        /// <summary>
        /// Date time value.
        /// </summary>
        /// <param name="documentField">The document field.</param>
        /// <returns>a date time value</returns>
        public static DateTime? DateTimeValue(this DocumentField documentField)
        {
            // Only a boxed DateTime in InternalValue yields a value; Text is never parsed, so any
            // other type or null gives null.
            return documentField.InternalValue as DateTime?;
        }

        /// <summary>
        /// Boolean value.
        /// </summary>
        /// <param name="documentField">The document field.</param>
        /// <returns>a boolean value</returns>
        public static bool? BooleanValue(this DocumentField documentField)
        {
            // As with DecimalValue, a non-null InternalValue wins and Text is only the fallback.
            if (documentField.InternalValue != null)
                return BoolNullParser.Parse(documentField.InternalValue);
            return BoolNullParser.Parse(documentField.Text);
        }

        /// <summary>
        /// Get the values of a documentfield and all its offspring (alternatives AND multiple value) as a single array.
        /// </summary>
        /// <param name="documentField"> the documentfield </param>
        /// <returns> distinct array of values </returns>
        public static string[] GetMultipleTextValues(this DocumentField documentField)
        {
            // A null document field gives an empty array rather than throwing.
            if (documentField == null) return new string[] { };

            var allValues = new List<string>();

            // The field's own text goes first, so it leads the result when it is non-blank.
            allValues.Add(documentField.Text);

            if (documentField.MultipleValues != null)
            {
                foreach (var documentFieldMultipleValue in documentField.MultipleValues)
                {
                    allValues.Add(documentFieldMultipleValue.Text);
                }
            }

            if (documentField.Alternatives != null)
            {
                foreach (var documentFieldAlternative in documentField.Alternatives)
                {
                    allValues.Add(documentFieldAlternative.Text);
                }
            }

            // Distinct runs before the blank filter and keeps the first occurrence, so order is
            // own text, then multiple values, then alternatives. Null, empty and whitespace-only
            // texts are removed; distinctness is case-sensitive.
            return allValues.Distinct().Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
        }
    }
}
