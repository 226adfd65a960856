/*
 * Checks a text against the formats attached to a learning field and reports whether the matching
 * formats agree on one parsed value. GetAttachedFormatByTraining looks up the formats whose
 * container holds the field's Id in either the supplier or the cloud slot, chosen by the field's
 * table type. If the lookup comes back null or empty, it reinitialises the format cache and asks
 * once more. CheckRecognitionItem takes that list and normalises the text once for the field. Each
 * format then applies its own normalizations and match test, and the result depends on how many
 * distinct parsed values the matching formats produced. Both methods resolve their services from
 * the IoC kernel on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    /// <summary>
    /// Prüft die Zeilentypen einer Trainings-Zeile
    /// </summary>
    public class CheckRecognitionItemHelper
    {
        /// <summary>
        /// One static logger is shared by every instance and call.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CheckRecognitionItemHelper));

        /// <summary>
        /// Gesamtprüfung eines Keywordzeilen-Treffers an Hand des/der hinterlegten Keywordzeilentyps(en)
        /// </summary>
        public StandardFormatMatchResult CheckRecognitionItem(string text, LearningField learningField, List<FormatAttached> attachedFormatByTraining)
        {
            // With no attached formats the text is never normalised, so the returned result
            // carries the raw input.
            string normalizedText = text;
            // An empty list skips normalisation and matching entirely and falls through to the
            // empty, non-error result at the end.
            if (attachedFormatByTraining.Any())
            {
                var normalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
                NormalizationHelperForTraining normalizationHelper = new NormalizationHelperForTraining(normalizationService);
                normalizedText = normalizationHelper.ApplyNormalization(learningField, text);

                if (normalizedText != text)
                {
                    _log.Info($"Normalize: '{text}' to '{normalizedText}'");
                }

                List<FormatResult> resultList = new List<FormatResult>();
                List<object> internalList = new List<object>();
                foreach (FormatAttached formatAttached in attachedFormatByTraining)
                {
                    // A format counts only if its container points at this field's Id in the cloud
                    // or the supplier slot; any other format is logged as an error and skipped,
                    // and the loop goes on with the rest.
                    if (formatAttached.CiContentContainer.FieldTableCloudId != learningField.Id
                        && formatAttached.CiContentContainer.FieldTableSupplierId != learningField.Id)
                    {
                        _log.Error($"Wrong Format for Rule: {learningField}");
                        continue;
                    }
                    var format = formatAttached.RelatedFormat;
                    var formatProvider = format.FormatProvider;
                    // The field-level normalised text is transformed again by this format's own
                    // normalizations, so usedText can differ from one format to the next.
                    var usedText = formatProvider.RunNormalizations(normalizedText, format.AttachedOcrNormalizations.Select(c => c.NormalizationProvider));
                    var res = formatProvider.IsMatch( usedText );
                    if (res != null && res.Success )
                    {
                        res.Format = format;
                        // Parse and ToString run only when IsMatch did not already supply a parsed
                        // value.
                        if (res.InternalResult == null)
                        {
                            res.InternalResult = formatProvider.Parse( usedText );
                            res.FormattedText = formatProvider.ToString( res.InternalResult );
                        }
                        // internalList collects the parsed value of every match, in step with
                        // resultList, so the match results can be checked for agreement.
                        internalList.Add(res.InternalResult);
                        resultList.Add(res);
                    }
                }
                if (resultList.Any())
                {
                    var results = resultList.ToList();
                    // Distinct compares the parsed objects with their own Equals: two formats that
                    // parse to equal values give a count of 1 and a success carrying both results,
                    // while values that differ give 2 and the error branch.
                    int matchCount = internalList.Distinct().Count();
                    if (matchCount == 1)
                    {
                        StandardFormatMatchResult standardResult = new StandardFormatMatchResult(normalizedText, false, results);
                        return standardResult;
                    }
                    if (matchCount > 1)
                    {
                        string errorText = "Die Formate haben ein unterschiedliches internes Format aus '" + normalizedText + "' erzeugt";
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorText);
                        // The conflict result sets its flag to true and drops every match, so
                        // callers receive no format result at all.
                        StandardFormatMatchResult errorResult = new StandardFormatMatchResult(normalizedText, true, new List<FormatResult>());
                        return errorResult;
                    }
                }
            }
            // Reached when no formats are attached or none of them matched.
            StandardFormatMatchResult noResult = new StandardFormatMatchResult(normalizedText, false, new List<FormatResult>());
            return noResult;
        }

        /// <summary>
        /// The field's table type must be Supplier or Cloud; any other type throws
        /// NotSupportedException with the type name, and the exception reaches callers of
        /// GetAttachedFormatByTraining.
        /// </summary>
        private static CiDbContentContainer GetCiDbContentContainerForTrainingRule(LearningField learningField)
        {
            CiDbContentContainer ciDbContentContainer = new CiDbContentContainer();
            switch (learningField.TableType)
            {
                case valreza.CaptureThis.Common.Recognition.FieldtableType.Supplier:
                    ciDbContentContainer.FieldTableSupplierId = learningField.Id;
                    break;
                case valreza.CaptureThis.Common.Recognition.FieldtableType.Cloud:
                    ciDbContentContainer.FieldTableCloudId = learningField.Id;
                    break;
                default:
                    throw new NotSupportedException(learningField.TableType.ToString());
            }
            return ciDbContentContainer;
        }

        public List<FormatAttached> GetAttachedFormatByTraining(LearningField learningField)
        {
            CiDbContentContainer ciDbContentContainer = GetCiDbContentContainerForTrainingRule(learningField);
            var formatService = IoC_Kernel.Kernel.Instance.Get<IFormatService>();
            var attachedFormatByTraining = formatService.GetAttachedFormats(ciDbContentContainer, false, true);
            // A null or empty answer triggers a forced cache reload and exactly one retry; if the
            // retry is still empty, it is returned unchanged.
            if ((attachedFormatByTraining == null) || (attachedFormatByTraining.Count == 0))
            {
                formatService.InitCache(true);
                attachedFormatByTraining = formatService.GetAttachedFormats(ciDbContentContainer, false, true);
            }

            return attachedFormatByTraining;
        }

    }
}
