/*
 * Maps single field values between the recognition model (RecognitionResult) and the completion
 * model (DocumentField), in both directions. Convert copies a result into a new DocumentField and
 * passes its internal value through ConvertInternalFormat. That method swaps license plate and
 * mileage values between their Base and non-Base types. The ConvertToRecognitionResult overloads
 * build a new RecognitionResult from a DocumentField. The Field overload first stamps the Field's
 * identity onto the DocumentField and supplies its value type.
 */
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using System;
using valreza.Learning.Core.IServices;
using valreza.AF.Common.Logging;
using System.Collections.Generic;

namespace valreza.Completion.Converter
{
    public class DocumentFieldConverter
    {
        /// <summary>
        /// Builds a new DocumentField by copying identity, text, position and validity properties
        /// one by one; only InternalValue is transformed. The result always starts with an empty
        /// Alternatives list.
        /// </summary>
        public DocumentField Convert(RecognitionResult source)
        {
            if (source == null) throw new ArgumentNullException("source");

            var documentField = new DocumentField();

            documentField.FieldName = source.FieldName;            
            documentField.InternalNameOfField = source.InternalNameOfField;
            documentField.FieldId = source.FieldId;
            documentField.DoctypeId = source.DoctypeId;
            documentField.LearningFieldId = source.LearningFieldId;
            documentField.Text = source.Text;
            documentField.InternalValue = ConvertInternalFormat(source.InternalValue);
            documentField.OriginalText = source.OriginalText;
            documentField.Dark = source.Dark;
            documentField.ClientId = source.ClientId;

            documentField.Page = source.Page;
            documentField.Region = source.Region;
            
            documentField.RecognitionSource = source.RecognitionSource;
            documentField.Validity = source.Validity;
            documentField.Alternatives = new List<DocumentField>();
            return documentField;
        }

        /// <summary>
        /// Matching compares the exact runtime type, so subclasses of the four handled types and
        /// all other types are returned unchanged as the same reference. Null yields null.
        /// </summary>
        public object ConvertInternalFormat(object internalFormat)
        {
            if (internalFormat == null) return null;

            // A Base license plate becomes the non-Base type with six constructor values,
            // including IsRoller.
            if (internalFormat.GetType() == typeof(LicensePlateNoInternalFormatBase))
            {
                var targetValue = internalFormat as LicensePlateNoInternalFormatBase;
                var newInternalFormat = 
                    new LicensePlateNoInternalFormat
                        (targetValue.DistinctionSign, 
                        targetValue.IdentificationSignPart1,
                        targetValue.IdentificationSignPart2,
                        targetValue.IsSwe,
                        targetValue.IsAt,
                        targetValue.IsRoller);

                return newInternalFormat;
            }
            else if (internalFormat.GetType() == typeof(LicensePlateNoInternalFormat))
            {
                var targetValue = internalFormat as LicensePlateNoInternalFormat;

                // This direction passes five values; IsRoller is not handed to the Base
                // constructor.
                var newInternalFormat = 
                    new LicensePlateNoInternalFormatBase
                    (targetValue.DistinctionSign, 
                    targetValue.IdentificationSignPart1,
                    targetValue.IdentificationSignPart2,
                    targetValue.IsSwe,
                    targetValue.IsAt
                    );

                return newInternalFormat;
            }
            else if (internalFormat.GetType() == typeof(MileageInternalFormatBase))
            {
                var targetValue = internalFormat as MileageInternalFormatBase;

                // Mileage keeps value and unit in both directions; only the wrapping type changes.
                var newInternalFormat = 
                    new MileageInternalFormat(targetValue.MileageValue,targetValue.MileageUnit);
                return newInternalFormat;       
            }
            else if (internalFormat.GetType() == typeof(MileageInternalFormat))
            {
                var targetValue = internalFormat as MileageInternalFormat;

                var newInternalFormat =
                    new MileageInternalFormatBase(targetValue.MileageValue, targetValue.MileageUnit);
                return newInternalFormat;       
            }
            
            return internalFormat;
        }

        /// <summary>
        /// Mutates the caller's documentField: FieldId, FieldName and InternalNameOfField are
        /// overwritten with the Field's Id, Name and InternalName before conversion. Afterwards the
        /// returned result and the passed DocumentField both carry the Field's identity. The Field
        /// also supplies the ValueType stored on the result.
        /// </summary>
        public RecognitionResult ConvertToRecognitionResult(Field field, DocumentField documentField)
        {
            if (field == null) throw new ArgumentNullException("field");
            if (documentField == null) throw new ArgumentNullException("documentField");

            documentField.FieldId = field.Id;
            documentField.FieldName = field.Name;
            documentField.InternalNameOfField = field.InternalName;

            var valueType = field.GetValueType();

            var result = ConvertToRecognitionResult(documentField,valueType);

            return result;        
        }


        /// <summary>
        /// Called directly, ValueType stays null unless one is passed. InternalValue is copied as
        /// is, without going through ConvertInternalFormat.
        /// </summary>
        public RecognitionResult ConvertToRecognitionResult(DocumentField documentField, Type valueType = null)
        {
            var result = new RecognitionResult
                (
                documentField.RecognitionSource,
                documentField.FieldId,
                documentField.FieldName,
                documentField.InternalNameOfField
                );

            result.FieldName = documentField.FieldName;
            result.InternalNameOfField = documentField.InternalNameOfField;
            result.FieldId = documentField.FieldId;
            result.DoctypeId = documentField.DoctypeId;
            result.OriginalText = documentField.OriginalText;
            result.ValueType = valueType;
            
            result.Text = documentField.Text;
            result.InternalValue = documentField.InternalValue;
            result.Region = documentField.Region;
            result.Page = documentField.Page;
            result.ClientId = documentField.ClientId;
            result.Dark = documentField.Dark;
            result.Validity = documentField.Validity;
            // OriginalName takes the current FieldName, which in the Field overload is already the
            // Field's Name.
            result.OriginalName = documentField.FieldName;
            result.LearningFieldId = documentField.LearningFieldId;
            // Every converted result starts with empty completion values.
            result.CompletionText = null;
            result.CompletionInternalValue = null;


            return result;
        }
        

        
    }
}
