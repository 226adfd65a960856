/*
 * Chooses the one recognition result that stands for a field on a recognition document, based on
 * the recognition source being validated. GetFieldResult sends learning-style sources to
 * GetLearningFieldResult and script sources to GetScriptFieldResult. Completion, one-click and DQS
 * sources reuse the document's final result when its source matches. GetLearningFieldResult
 * collects the field's results with GetAllResultsFieldId, filters them by source and field type,
 * and ranks what is left. If nothing survives the filter, the public static overload ranks every
 * result that has text instead.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public partial class PrototypeValidator
    {
        /// <summary>
        /// Returns null for Manual and for any source not listed, so callers must handle a missing
        /// result.
        /// </summary>
        private RecognitionResult GetFieldResult(Field field, RecognitionDocument document, RecognitionSource recognitionSource, List<string> priorizedDoctypes = null)
        {
            switch (recognitionSource)
            {
                case RecognitionSource.ExtractionWithXmlDefaultMapping:
                case RecognitionSource.ExtractionWithIndividualPrototypes:
                case RecognitionSource.Lstm:
                case RecognitionSource.Dictionary:
                case RecognitionSource.FieldCoupling:
                case RecognitionSource.ExtractionWithPrototypes:
                case RecognitionSource.Import:
                case RecognitionSource.None:
                    return GetLearningFieldResult(field, document, recognitionSource, priorizedDoctypes);
                case RecognitionSource.Script:
                case RecognitionSource.XmlScript:
                    return GetScriptFieldResult(field, document, recognitionSource, priorizedDoctypes);
                case RecognitionSource.Completion:
                case RecognitionSource.OneClickFill:
                    var completionResult = document.GetFinalResult(field);
                    // Completion and OneClickFill return the final result only when IsImport holds
                    // for its source, otherwise null.
                    return completionResult?.RecognitionSource.IsImport() == true ? completionResult : null;
                case RecognitionSource.DqsExtraction:
                case RecognitionSource.DqsClassification:
                    var dqsResult = document.GetFinalResult(field);
                    // DQS sources accept the final result only when the same DQS source produced
                    // it, so an extraction result is never returned for classification.
                    return dqsResult?.RecognitionSource == recognitionSource ? dqsResult : null;
                case RecognitionSource.Manual:
                    return null;
                default:
                    // An unhandled source is logged as a warning and yields null rather than
                    // throwing.
                    _log.WarnFormatOrConsole($"{nameof(PrototypeValidator)}.{nameof(GetFieldResult)} for {recognitionSource} not Implemented. Can not load Result for {field}");
                    return null;
            }
        }

        private RecognitionResult GetLearningFieldResult(Field field, RecognitionDocument document, RecognitionSource recognitionSource, List<string> priorizedDoctypes)
        {
            var fieldResults = GetAllResultsFieldId(field, document);

            // None and Import keep every result for the field whatever produced it. Any other
            // source keeps only results carrying exactly that source.
            var recSourcePageResults = ((recognitionSource == RecognitionSource.None)
                || (recognitionSource == RecognitionSource.Import)) ?
                fieldResults : fieldResults.Where(x => x.RecognitionSource == recognitionSource).ToList();

            var histogramResults = new List<RecognitionResult>();
            Dictionary<int, string> classificationResults = document.GetClassificationResults();

            // Format fields that are neither doctype nor text need a valid result with a non-null
            // InternalValue. Both filter branches also require HasClassification against the
            // prioritized doctypes and the document's classification results.
            if (field.IsFormatField() && !field.IsDoctypeField &&
                !field.IsTextType())
            {
                histogramResults = recSourcePageResults.Where(y => y.Valid && y.InternalValue != null &&
                        y.HasClassification(priorizedDoctypes, classificationResults))
                        .ToList();
            }
            else if ((field.IsSpecialFormatField() || field.IsDoctypeField)
                || field.IsTextType())
            {
                // Special format, doctype and text fields are judged by non-empty Text instead of
                // InternalValue, since their value is the text itself.
                histogramResults = recSourcePageResults.Where(y =>
                    y.Valid &&
                    !string.IsNullOrEmpty(y.Text) &&
                    y.HasClassification(priorizedDoctypes, classificationResults))
                        .ToList();
            }
            else
            {
                // A field that matches neither branch is unsupported. The message holds the field
                // name and either a note that it has no field type or the category of its first
                // field type.
                if (field.FieldTypes.Count == 0)
                {
                    throw new NotSupportedException(field.Name + " enthält keinen Feldtypen!");
                }
                else
                {
                    throw new NotSupportedException(field.Name + " " + field.FieldTypes.First().Category.Category);
                }
            }

            RecognitionResult histogramResult = null;

            // A single candidate is returned as is, with no ranking.
            if (histogramResults.Count == 1)
            {
                histogramResult = histogramResults.FirstOrDefault();
            }
            else if (histogramResults.Count > 1)
            {
                // Ranking keeps the lowest classification prioritization first, then the lowest
                // quality sort index. After that it prefers XML results, safe validity, more
                // threshold points, a longer keyword and a wider region. For example, two results
                // that tie on classification with quality indices 0 and 1 resolve to the index 0
                // result, and the later keys are never reached.
                var orderResults = histogramResults
                    .OrderBy(y => y.GetClassificationPriorization(priorizedDoctypes, classificationResults))
                    .ThenBy(x => x.GetInternalValueQualitySortIndex())
                    .ThenByDescending(recognitionResult => recognitionResult.IsXmlResult)
                    .ThenByDescending(y => y.Validity.IsSafe())
                    .ThenByDescending(x => x.TresholdPoints)
                    .ThenByDescending(x => x.Keyword?.Length ?? 0)
                    .ThenByDescending(c => c.Region.Width).ToList();

                histogramResult = orderResults.FirstOrDefault();
            }
            else
            {
                // When no result passes the filters, the fallback ranks the unfiltered source
                // results that have text. This ignores Valid and classification membership, and it
                // can still return null.
                histogramResult = GetLearningFieldResult(field, priorizedDoctypes, recSourcePageResults, classificationResults);
            }

            return histogramResult;
        }

        private static List<RecognitionResult> GetAllResultsFieldId(Field field, RecognitionDocument document)
        {
            // Flattens every page's result collections into one list of the results whose FieldId
            // matches the field.
            var fieldResults = (from v in document.Pages.Values
                                from x in v.Results
                                from y in x.Value
                                where y.FieldId == field.Id
                                select y)
                .ToList();
            // Results from the XML default mapping and the XML training data are appended after
            // the page results, so all three sources compete together.
            fieldResults.AddRange(document.XmlDefaultMappingData.GetAllRecognitionResultsByFieldId(field.Id));
            fieldResults.AddRange(document.XmlTrainingData.GetAllRecognitionResultsByFieldId(field.Id));

            // Document-level Results are consulted only when pages and XML data produced nothing
            // for the field.
            if (!fieldResults.Any())
            {
                fieldResults = document.Results.Values.Where(x => x.FieldId == field.Id).ToList();
            }

            return fieldResults;
        }

        /// <summary>
        /// Ranks any results that have non-empty text and returns the best one, or null when none
        /// has text. Unlike the instance overload, it places recognition source priority right
        /// after classification prioritization.
        /// </summary>
        public static RecognitionResult GetLearningFieldResult(Field field, List<string> priorizedDoctypes, List<RecognitionResult> allRecSourcePageResultsForField,
            Dictionary<int, string> classificationResults)
        {
            RecognitionResult histogramResult = null;
            var histogramResults = allRecSourcePageResultsForField.Where(y => !string.IsNullOrEmpty(y.Text)).ToList();
            if (histogramResults.Any())
            {
                // Text and amount fields also break final ties by region width. Other types stop
                // at keyword length, so their remaining ties keep input order because OrderBy is
                // stable.
                if (field.IsTextType() || field.IsAmountType())
                {
                    histogramResults = histogramResults
                                            .OrderBy(y => y.GetClassificationPriorization(priorizedDoctypes, classificationResults))
                                            .ThenBy(x => x.RecognitionSource.GetPrioIndex())
                                            .ThenBy(x => x.GetInternalValueQualitySortIndex())
                                            .ThenByDescending(recognitionResult => recognitionResult.IsXmlResult)
                                            .ThenByDescending(y => y.Validity.IsSafe())
                                            .ThenByDescending(x => x.TresholdPoints)
                                            .ThenByDescending(x => x.Keyword?.Length ?? 0)
                                            .ThenByDescending(c => c.Region.Width).ToList();
                }
                else
                {
                    histogramResults = histogramResults
                                            .OrderBy(y => y.GetClassificationPriorization(priorizedDoctypes, classificationResults))
                                            .ThenBy(x => x.RecognitionSource.GetPrioIndex())
                                            .ThenBy(x => x.GetInternalValueQualitySortIndex())
                                            .ThenByDescending(recognitionResult => recognitionResult.IsXmlResult)
                                            .ThenByDescending(y => y.Validity.IsSafe())
                                            .ThenByDescending(x => x.TresholdPoints)
                                            .ThenByDescending(x => x.Keyword?.Length ?? 0).ToList();
                }
                histogramResult = histogramResults.FirstOrDefault();
                // Logs a warning naming the chosen result whenever more than one candidate
                // competed.
                if (histogramResults.Count > 1)
                {
                    _log.Warn($"Select {histogramResult} out of {histogramResults.Count} Results");
                }
            }
            return histogramResult;
        }
    }
}
