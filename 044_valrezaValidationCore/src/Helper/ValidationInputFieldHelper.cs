/*
 * Turns recognized document fields into ValidationInputField<string> entries. It can gather a base
 * field name and its numbered variants into a list the caller supplies, or build a single field
 * for one name. Two sources are read: a DocumentContainer's FieldCollection, and a
 * RecognitionDocument's XML default-mapping or training data plus its Results dictionary.
 * Gathering strips special characters and whitespace, skips blank text and can suppress
 * duplicates. The single-field builders keep the raw text and return an empty field with source
 * None when nothing matches.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.IRepositories;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Helper
{
    public class ValidationInputFieldHelper
    {
        /// <summary>
        /// Looks up fieldName, then fieldName1, fieldName2 and so on. A missing base name is only
        /// logged, and the search goes on with fieldName1. The first missing numbered name ends the
        /// search. Null or blank entries are skipped without ending it.
        /// </summary>
        public static void AddFieldList(DocumentContainer document, string fieldName,
            List<ValidationInputField<string>> listToAddTo, bool checkDuplicates = true)
        {
            bool hasItem = true;
            int iteration = 0;

            // Prevent a possible endless loop
            int hardBreakCounter = 10;
            while (hasItem)
            {
                string currentFieldName;
                if (iteration > 0)
                {
                    currentFieldName = fieldName + iteration;
                }
                else
                {
                    currentFieldName = fieldName;
                }

                if (document.FieldCollection.ContainsKey(currentFieldName))
                {
                    var value = document.FieldCollection[currentFieldName];
                    if (value != null)
                    {
                        if (!string.IsNullOrWhiteSpace(value.Text))
                        {
                            var currentValue = value.Text.RemoveSpecialCharsAndWhitespaces();
                            var inputField = new ValidationInputField<string>(currentFieldName, currentValue, false, value.RecognitionSource);
                            if (!checkDuplicates)
                            {
                                listToAddTo.Add(inputField);
                            }
                            else
                            {
                                // Check for duplicates -> they can occur when we get the same results from R availabe on database multiple time and not only with the column headers
                                var checkExisting = listToAddTo.Any(x =>
                                !x.IsUserInput
                                && x.Name.StartsWith(fieldName)
                                && x.Value.Equals(inputField.Value)
                                && x.RecognitionSource.Equals(value.RecognitionSource));
                                // An entry counts as a duplicate only when it is not user input,
                                // its name starts with the base name, and its value and
                                // recognition source both match. So fieldName and fieldName2 with
                                // equal text from the same source are added once. The prefix match
                                // also covers any other name that begins with fieldName.
                                if (!checkExisting)
                                {
                                    listToAddTo.Add(inputField);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (iteration > 0)
                    {
                        hasItem = false;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine($"FieldName {fieldName} is not available in DocumentContainer. DocumentId: {document.Header.DocumentId} / FileId: {document.Header.FileId}");
                    }
                }
                iteration++;
                // Iteration 10 is the last one processed, so at most eleven names are read,
                // fieldName through fieldName10.
                if (iteration > hardBreakCounter)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Runs the same numbered-name search against a RecognitionDocument. For XmlDefaultMapping
        /// or XmlTraining, every XML result with the name is added first, then any Results entry
        /// with that name. For other sources only Results is read.
        /// </summary>
        public static void AddFieldList(RecognitionDocument document, string fieldName,
            List<ValidationInputField<string>> listToAddTo, RecognitionSource recognitionSource, bool checkDuplicates = true)
        {
            bool hasItem = true;
            int iteration = 0;

            // Prevent a possible endless loop
            int hardBreakCounter = 10;
            while (hasItem)
            {
                string currentFieldName;
                if (iteration > 0)
                {
                    currentFieldName = fieldName + iteration;
                }
                else
                {
                    currentFieldName = fieldName;
                }

                bool foundResult = false;
                if (recognitionSource == RecognitionSource.XmlDefaultMapping)
                {
                    var recognitionResultsByName = document.XmlDefaultMappingData.GetAllRecognitionResultsByName(currentFieldName).ToList();
                    foundResult = recognitionResultsByName.Any();
                    CreateAndAddValdationInputFieldsByRecognitionResults(fieldName, listToAddTo, checkDuplicates, recognitionResultsByName, currentFieldName);
                }
                if (recognitionSource == RecognitionSource.XmlTraining)
                {
                    var recognitionResultsByName = document.XmlTrainingData.GetAllRecognitionResultsByName(currentFieldName).ToList();
                    foundResult = recognitionResultsByName.Any();
                    CreateAndAddValdationInputFieldsByRecognitionResults(fieldName, listToAddTo, checkDuplicates, recognitionResultsByName, currentFieldName);
                }
                // When Results holds the name, that entry alone decides whether the name counts as
                // found, replacing the XML outcome. Otherwise the XML outcome stands and the
                // absence is only logged.
                if (document.Results.ContainsKey(currentFieldName))
                {
                    var recognitionResult = document.Results[currentFieldName];
                    foundResult = (recognitionResult != null);
                    CreateAndAddValdationInputFieldByRecognitionResult(fieldName, listToAddTo, checkDuplicates, currentFieldName, recognitionResult);
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine($"FieldName {fieldName} is not available in RecognitionDocument. ArchiveId: {document.ArchiveId} / File: {document.OriginalFileName}");
                }

                // The base name never ends the search, even when nothing was found for it.
                if (!foundResult && iteration > 0)
                {
                    hasItem = false;
                }

                iteration++;
                // The same cap of eleven names applies as in the DocumentContainer overload.
                if (iteration > hardBreakCounter)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Adds each result in turn, so the duplicate check also applies among results of the same
        /// name.
        /// </summary>
        private static void CreateAndAddValdationInputFieldsByRecognitionResults(string fieldName, List<ValidationInputField<string>> listToAddTo, bool checkDuplicates, IEnumerable<RecognitionResult> recognitionResultsByName, string currentFieldName)
        {
            foreach (var recognitionResult in recognitionResultsByName)
            {
                CreateAndAddValdationInputFieldByRecognitionResult(fieldName, listToAddTo, checkDuplicates, currentFieldName, recognitionResult);
            }
        }

        private static void CreateAndAddValdationInputFieldByRecognitionResult(string fieldName, List<ValidationInputField<string>> listToAddTo, bool checkDuplicates, string currentFieldName, RecognitionResult recognitionResult)
        {
            // Null results and blank text are dropped before any field is built, so every added
            // field holds a non-empty, cleaned value.
            if (recognitionResult == null || string.IsNullOrWhiteSpace(recognitionResult.Text))
            {
                return;
            }

            var currentValue = recognitionResult.Text.RemoveSpecialCharsAndWhitespaces();
            var inputField = new ValidationInputField<string>(currentFieldName, currentValue, false, recognitionResult.RecognitionSource);
            if (!checkDuplicates)
            {
                listToAddTo.Add(inputField);
            }
            else
            {
                // Check for duplicates -> they can occur when we get the same results from R availabe on database multiple time and not only with the column headers
                var checkExisting = listToAddTo.Any(x => !x.IsUserInput
                                                         && x.Name.StartsWith(fieldName)
                                                         && x.Value.Equals(inputField.Value)
                                                         && x.RecognitionSource.Equals(recognitionResult.RecognitionSource));
                if (!checkExisting)
                {
                    listToAddTo.Add(inputField);
                }
            }
        }

        /// <summary>
        /// Picks one result for the name. It first takes the first XML result whose source equals
        /// recognitionSource. A Results entry with the same name then replaces it, even when that
        /// entry is null. The text is kept as recognized, and the result is attached as Source.
        /// </summary>
        public static ValidationInputField<string> CreateValidationInputFieldByFieldName(RecognitionDocument document, string fieldName, RecognitionSource recognitionSource)
        {
            // This is what the caller gets when nothing is found: a null value with source None.
            ValidationInputField<string> validationInputField = new ValidationInputField<string>(fieldName, null, false, RecognitionSource.None);

            RecognitionResult recognitionResult = null;
            if (recognitionSource == RecognitionSource.XmlDefaultMapping)
            {
                recognitionResult = document.XmlDefaultMappingData.GetAllRecognitionResultsByName(fieldName).FirstOrDefault(item => item.RecognitionSource == recognitionSource);
            }
            if (recognitionSource == RecognitionSource.XmlTraining)
            {
                recognitionResult = document.XmlTrainingData.GetAllRecognitionResultsByName(fieldName).FirstOrDefault(item => item.RecognitionSource == recognitionSource);
            }
            if (document.Results.ContainsKey(fieldName))
            {
                recognitionResult = document.Results[fieldName];
            }
            if (recognitionResult != null)
            {
                validationInputField = new ValidationInputField<string>(fieldName, recognitionResult.Text, false, recognitionResult.RecognitionSource)
                {
                    Source = recognitionResult,
                };
            }

            return validationInputField;
        }

        public static ValidationInputField<string> CreateValidationInputFieldByFieldName(DocumentContainer document, string fieldName)
        {
            ValidationInputField<string> validationInputField = new ValidationInputField<string>(fieldName, null, false, RecognitionSource.None);

            // Reads the name from FieldCollection without cleaning the text and without setting
            // Source. A missing or null entry returns the empty default.
            if (document.FieldCollection.ContainsKey(fieldName))
            {
                var value = document.FieldCollection[fieldName];
                if (value != null)
                {
                    validationInputField = new ValidationInputField<string>(fieldName, value.Text, false, value.RecognitionSource);
                }
            }

            return validationInputField;
        }
    }
}
