/*
 * Writes a validation field's validity and value back into a document's recognition results. When
 * no result is passed in, it creates the field's final result on page 1 and registers it there.
 * When the value changed, the text is parsed again by the field format parser taken from the
 * Ninject kernel. The new value, text and validity are then copied to every result of the same
 * field, on any page or at document level, whose value or text equals the edited result's. Changed
 * results that carry a location lose it unless they come from learning. Log messages go to the
 * document's log service when _document is set, otherwise to the class logger.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.Validation;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.CaptureThis.Common.Tools;
using valreza.Validation.Core.Input;
using Ninject;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public partial class PrototypeValidator
    {
        #region Fields & Initializers

        /// <summary>
        /// One logger shared by every validator instance; WriteLog falls back to it when no
        /// document is attached.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PrototypeValidator));

        #endregion

        /// <summary>
        /// Returns the result it created or updated, or the passed-in result (possibly null) when
        /// the field has no usable value; the caller must keep that return value, because a null
        /// input is replaced by a new result.
        /// </summary>
        private RecognitionResult WriteValidityAndValueToField(Field field, ValidationInputField<object> validationField, RecognitionDocument document, Profile profile, 
            RecognitionResult recognitionResult = null, 
            RecognitionSource source = RecognitionSource.None)
        {
            // With no result and no value at all there is nothing to write, so null comes back.
            if (recognitionResult == null && validationField.Value == null && validationField.CalculatedValue == null)
                return recognitionResult;

            var oldValue = validationField.ValueOrCalculatedValue;

            if (oldValue == null)
                return recognitionResult;

            // Values whose default-format text is blank are also treated as empty and leave
            // everything unchanged.
            var oldText = oldValue.ToStringByDefaultFormat();

            if (string.IsNullOrWhiteSpace(oldText))
                return recognitionResult;

            var isChanged = false;
            string newText = null;

            //Create
            if (recognitionResult == null)
            {
                // Passing null makes the helper fetch the document's final result for the field
                // and reset its metadata; the source it sets there is replaced by the switch
                // below.
                recognitionResult = CreateOrFillRecognitionResult(recognitionResult, field, validationField.Validity, document, profile);
                
                // New results are always placed on the first page, whatever page the value came
                // from.
                var page = document.GetPage(1);
                recognitionResult.Page = page.Page;

                recognitionResult.Text = oldText;
                // Because InternalValue now equals oldValue, the reparse block further down is
                // skipped for a freshly created result.
                recognitionResult.InternalValue = oldValue;
                
                switch (validationField.Validity.Source)
                {
                    case ValiditySource.Evaluation:
                        recognitionResult.RecognitionSource = RecognitionSource.InputScreen;
                        break;
                    case ValiditySource.DataBaseComparisonExact:
                        recognitionResult.RecognitionSource = RecognitionSource.Database;
                        break;
                    default:
                        recognitionResult.RecognitionSource = RecognitionSource.Evaluation;
                        break;
                }

                _log.InfoFormat("Created {0} in Validation", recognitionResult);

                // Only manual-line edits are also added to the free-form results, and only when
                // that collection exists.
                if (source == RecognitionSource.ManualLine && document.FreeFormResults != null)
                {
                    document.FreeFormResults.AddResult(recognitionResult, true);
                }

                if (!page.Results.ContainsKey(field.Id))
                {
                    page.Results.Add(field.Id, new List<RecognitionResult> { recognitionResult });
                }
                else
                {
                    var results = page.Results[field.Id];
                    // A result with the same value and source already in the page list is not
                    // added again, so repeated runs do not stack copies.
                    if(!results.Any(r => r.InternalValue == recognitionResult.InternalValue && r.RecognitionSource == recognitionResult.RecognitionSource))
                        results.Add(recognitionResult);
                }

            }
            else
            {
                //Changes are not marked...
                if (recognitionResult.RecognitionSource == RecognitionSource.UserSelectedPredefined 
                    || recognitionResult.RecognitionSource.IsLearning())
                {
                    // User-picked or learned results that are already safe stay as they are,
                    // unless validation marked the field safe by calculation or by database.
                    if (recognitionResult.Validity.IsSafe()
                        && validationField.Validity != ValidityContainer.SafeByCalculation
                        && validationField.Validity != ValidityContainer.SafeByDatabase)
                    {
                        return recognitionResult;
                    }
                }
            }


            // Validity is copied only when it is safe or the user touched the value or state;
            // otherwise the result keeps its own.
            if (validationField.Validity.IsSafe()
                || validationField.ValueChanged
                || validationField.StateChanged)
            {
                recognitionResult.Validity = validationField.Validity;
            }

            if (recognitionResult.ValueType == null)
            {
                recognitionResult.ValueType = field.GetValueType();
            }

            // Only an existing result whose stored value differs from the field value is parsed
            // again and can be flagged as changed.
            if (!object.Equals(recognitionResult.InternalValue, oldValue))
            {
                isChanged = true;
                if (!string.IsNullOrWhiteSpace(oldText))
                {

                    if (validationField.ValueChanged)
                    {
                        // On a match, the parsed text and value replace the raw ones and the
                        // matched format ids are recorded. On a miss, the field value is cleared
                        // but oldValue keeps the raw value, so the result still receives it with
                        // its ToString text.
                        var formatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                        var parsed = formatParser.Parse(field, oldText, document.ClientId);

                        if (parsed.Matched)
                        {
                            newText = parsed.ParsedText;
                            oldValue = parsed.ParsedValue;
                            recognitionResult.MatchedFormats = parsed.MatchedFormatIds.ToList();
                        }
                        else
                        {
                            var msg = $"{oldValue} kann nicht für {field.Name} umgewandelt werden!";
                            _log.Error(msg);

                            if (!validationField.IsEmpty)
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                            }

                            validationField.Value = null; //No right value for field!!!
                        }

                        if (newText == null && oldValue != null)
                            newText = oldValue.ToString();
                    }


                    // Row-typed fields need an IValueRow object. A plain value is parsed again,
                    // and on a match the row is stored on both the validation field and the
                    // result.
                    if (recognitionResult.ValueType == typeof(IValueRow) && oldValue != null && !(oldValue is IValueRow)) //If value is not a ValueRow row...
                    {
                        var formatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>(); ;
                        var parsed = formatParser.Parse(field, oldText, document.ClientId);

                        if (parsed.Matched)
                        {
                            validationField.Value = parsed.ParsedValue;
                            oldValue = parsed.ParsedValue;
                            recognitionResult.InternalValue = oldValue;
                            recognitionResult.MatchedFormats = parsed.MatchedFormatIds.ToList();
                        }
                        else
                        {
                            _log.WarnFormat("{0} kann nicht für {1} als 'ValueRow' umgewandelt werden!", oldValue, field.Name);
                            validationField.Value = null; //No right value for field!!!
                        }
                    }

                }
                else //Only when user has deleted text!!!
                {
                    validationField.Value = null;
                    recognitionResult.InternalValue = null;
                    recognitionResult.Text = null;
                    isChanged = true;
                }
            }

            // Row values always show their display value, whatever text was parsed.
            if(recognitionResult.InternalValue is IValueRow)
            {
                var valueRow = recognitionResult.InternalValue as IValueRow;
                recognitionResult.Text = valueRow.DisplayValue;
            }
            else if (validationField.ValueChanged)
            {
                // The text and value are written only when parsing gave a non-blank text or the
                // value is null.
                if (!string.IsNullOrWhiteSpace(newText) || oldValue == null) //Only when user has changed value...
                {
#pragma warning disable CS0162 // Unreachable code detected
                    if (DebugCTTools.EnableWriteLine4Debug)
                    {
                        var writeLog = recognitionResult.IsEmpty
                            ? string.Format("Validation: Write {0} for {1}", oldValue, recognitionResult.FieldName)
                            : string.Format("Validation: Replace {0}/{1} by {2}/{3} for {4}", recognitionResult.Text, recognitionResult.InternalValue, newText, oldValue, recognitionResult.FieldName);
                        WriteLog(writeLog, "Debug");
                    }
#pragma warning restore CS0162 // Unreachable code detected

                    // A change that comes from validation counts as a change even when the value
                    // is the same.
                    if (validationField.RecognitionSource.IsValidation())
                    {
                        isChanged = true;
                    }
                    if (!object.Equals(recognitionResult.InternalValue, oldValue))
                    {
                        var msg = string.Format("Validation: Set {0} to {1}", recognitionResult, oldValue);
                        WriteLog(msg, "Debug");

                        isChanged = true;
                    }


                    recognitionResult.Text = newText;
                    recognitionResult.InternalValue = oldValue;
                }
            }

            // The list may contain recognitionResult itself, since a created result was added to
            // its page above.
            var allResults = GetAllResultsWithEqualValues(field, document, recognitionResult);
            foreach (var r in allResults)
            {
                if (validationField.ValueChanged)
                {
                    var replace = !object.Equals(recognitionResult.InternalValue, oldValue) || !string.IsNullOrWhiteSpace(newText) && r.Text != newText;

                    r.InternalValue = oldValue;
                    if (!string.IsNullOrWhiteSpace(newText))
                        r.Text = newText;

                    // Only replaced copies take the validation source and lose their location;
                    // copies that only get a new value keep both.
                    if (replace)
                    {
                        r.RecognitionSource = validationField.RecognitionSource;
                        r.ClearLocation();
                    }
                }

                if (validationField.StateChanged)
                {
                    r.Validity = validationField.Validity;
                }
            }

             
            // A changed value that had a region, or that sits beyond page 1, no longer matches
            // that location. Unless it was learned, its region is cleared and it is marked as
            // input-screen data.
            if (validationField.ValueChanged && isChanged && (!recognitionResult.Region.IsEmpty || recognitionResult.Page > 1))
            {
                if (!recognitionResult.RecognitionSource.IsLearning())
                {
#pragma warning disable CS0162 // Unreachable code detected
                    if (DebugTools.IsDeveloperPC())
                    {
                        var msg = string.Format("Validation: Clear Region for {0}", recognitionResult);
                        WriteLog(msg, "Debug");
                    }
#pragma warning restore CS0162 // Unreachable code detected

                    recognitionResult.ClearLocation();
                    recognitionResult.RecognitionSource = RecognitionSource.InputScreen;
                }
            }

            // A state change is applied again at the end, so the field's validity is the last one
            // written.
            if (validationField.StateChanged)
            {
                recognitionResult.Validity = validationField.Validity;
            }

            return recognitionResult;
        }

        /// <summary>
        /// Marks the result as complete for this document, field, profile and client, with an empty
        /// region, the input-screen source and the current local time. Any earlier location on the
        /// result is dropped.
        /// </summary>
        private RecognitionResult CreateOrFillRecognitionResult(RecognitionResult recognitionResult, Field field, ValidityContainer validity, RecognitionDocument document, Profile profile)
        {
            if (recognitionResult == null)
            {
                recognitionResult = document.GetOrCreateFinalResult(field);
            }

            recognitionResult.RecognitionType = RecognitionType.Complete;
            recognitionResult.ArchiveId = document.ArchiveId;
            recognitionResult.FieldId = field.Id;
            recognitionResult.FieldName = field.Name;
            recognitionResult.IsFormatField = field.IsFormatField();
            recognitionResult.Region = System.Drawing.Rectangle.Empty;
            recognitionResult.ProfileId = profile.Id;
            recognitionResult.RecognitionSource = RecognitionSource.InputScreen;
            recognitionResult.Validity = validity;
            recognitionResult.ClientId = document.ClientId;
            recognitionResult.RecognitionDate = DateTime.Now;

            return recognitionResult;
        }

        /// <summary>
        /// Gathers results of the field from every page's result lists and from document-level
        /// results. A result matches when it equals the reference's non-null InternalValue, or
        /// otherwise when its Text is the same. Two null texts count as equal, so with a null value
        /// and null text every result with null text matches. Contains keeps each instance only
        /// once.
        /// </summary>
        private IEnumerable<RecognitionResult> GetAllResultsWithEqualValues(Field field, RecognitionDocument document, RecognitionResult referenceResult)
        {
            var allResults = new List<RecognitionResult>();
            foreach (var page in document.Pages.Values)
            {
                if (page.Results != null && page.Results.ContainsKey(field.Id))
                {
                    try
                    {
                        foreach (var result in page.Results[field.Id])
                        {
                            if(referenceResult.InternalValue != null)
                            {
                                if (referenceResult.InternalValue.Equals(result.InternalValue))
                                {
                                    if (!allResults.Contains(result)) allResults.Add(result);
                                    continue;
                                }
                            }
                            if (result.Text == referenceResult.Text)
                            {
                                if (!allResults.Contains(result)) allResults.Add(result);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception while reading a page's list is only logged; that page's
                        // remaining results are skipped and the search goes on with the next page.
                        _log.Warn(ex);
                    }
                }
            }

            foreach (var result in document.Results.Values)
            {
                if (result.FieldId != field.Id)
                    continue;

                if (referenceResult.InternalValue != null)
                {
                    if (referenceResult.InternalValue.Equals(result.InternalValue))
                    {
                        if (!allResults.Contains(result)) allResults.Add(result);
                        continue;
                    }
                }
                if (result.Text == referenceResult.Text)
                {
                    if (!allResults.Contains(result)) allResults.Add(result);
                }
            }

            return allResults;
        }

        private List<string> GetPriorizedDoctypes(Profile profile, Field field)
        {
            return null;
        }

        /// <summary>
        /// Empties both field lists so that the instance can fill them again.
        /// </summary>
        private void Clear()
        {
            _fieldsToInput.Clear();
            _mappedFieldsToInput.Clear();
        }

        /// <summary>
        /// Convenience overload for messages without format parameters.
        /// </summary>
        private void WriteLog(string msg, string logEntryType)
        {
            WriteLog(msg, (string[])null, logEntryType);
        }

        /// <summary>
        /// With a current document, the entry goes to that document's log through the ILogService
        /// from the kernel. Otherwise it goes to the class logger at the level mapped from the
        /// entry type string.
        /// </summary>
        private void WriteLog(string msg, string[] messageParameter, string logEntryType)
        {
            if(_document != null)
            {
                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                logService.WriteLog(_document, msg, logEntryType, messageParameter);
            }
            else
            {
                _log.LogFormat(LogEntryType.ToLogLevel(logEntryType), msg, messageParameter);
            }
        }
    }
}
