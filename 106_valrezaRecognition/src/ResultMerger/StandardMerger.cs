/*
 * Merges recognition results per configured field and then normalises them. MergeResults walks
 * every field group: related groups are fetched together under the group's names and settings,
 * other groups field by field, and each outcome goes to AddToResults. It then always calls
 * RunPostActions, which reads results back from Results by item name and applies post-corrections,
 * amount formatting through CorrectAmount and date formatting through CheckDate. The two static
 * helpers change the passed RecognitionResult in place, overwriting its Text, InternalValue and
 * Validity.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.HumanReadableRepresentation;
using valreza.Recognition;
using valreza.Recognition.Configuration;
using valreza.Recognition.Validation;
using System;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.ResultMerger
{
    /// <summary>
    /// The standard ResultMerger.
    /// </summary>
    [Serializable]
    public class StandardMerger : ResultMergerBase
    {
        public override string ToString()
        {
            return "Standard Merger";
        }

        public override object Clone()
        {
            // Returns a fresh merger; no state of this instance is carried into it.
            return new StandardMerger();
        }

        /// <summary>
        /// Parses the amount with the culture for lcid. It formats the amount with the configured
        /// AmountFormat (default "n") in either the invariant culture or the configured
        /// AmountCulture, and marks it valid. Text that yields no amount becomes a formatted zero,
        /// also marked valid, so every processed amount leaves with a value.
        /// </summary>
        public static void CorrectAmount(RecognitionResult recResult, int lcid, ScriptConfiguration configuration)
        {
            // The amount is parsed from the text as it stands before the pattern step below.
            decimal? amount = recResult.ConvertAmount(StaticFunctions.GetCulture(lcid));

            string format = "n";

            if (configuration != null && !String.IsNullOrEmpty(configuration.AmountFormat))
            {
                format = configuration.AmountFormat;
            }

            // Lcid 0 and 1031 get an extra pass that keeps only the first match: one to five
            // digits, a comma or dot, two decimals and a following space, then trimmed.
            if (lcid == 0 || lcid == 1031)
            {
                // The pattern needs a trailing space, so an amount at the very end of the text
                // does not match.
                if (Regex.IsMatch(recResult.Text, @"\d{1,5}(,|\.)\d{2}( )"))
                {
                    var match = Regex.Match(recResult.Text, @"\d{1,5}(,|\.)\d{2}( )");
                    recResult.Text = match.Value.Trim();
                    recResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.MergeResults,
                        MatchingValidity.None);
                }
            }

            if (amount.HasValue)
            {
                // AmountCulture 0 means invariant formatting. Example: 1234.5 with format "n"
                // becomes "1,234.50"; culture 1031 would give "1.234,50".
                if (configuration == null || configuration.AmountCulture == 0)
                {
                    recResult.InternalValue = amount;
                    recResult.Text = amount.Value.ToString(format, CultureInfo.InvariantCulture);
                    recResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.MergeResults,
                        MatchingValidity.None);
                }
                else
                {
                    recResult.InternalValue = amount;
                    recResult.Text = amount.Value.ToString(format,
                        StaticFunctions.GetCulture(configuration.AmountCulture));
                    recResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.MergeResults,
                        MatchingValidity.None);
                }
            }
            else
            {
                if (configuration == null || configuration.AmountCulture == 0)
                {
                    // Zero with format "n" in the invariant culture becomes "0.00".
                    recResult.InternalValue = 0;
                    recResult.Text = Decimal.Parse("0").ToString(format, CultureInfo.InvariantCulture);
                    recResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.MergeResults,
                        MatchingValidity.None);
                }
                else
                {
                    recResult.InternalValue = 0;
                    recResult.Text = Decimal.Parse("0").ToString(format,
                        StaticFunctions.GetCulture(configuration.AmountCulture));
                    recResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.MergeResults,
                        MatchingValidity.None);
                }
            }
        }

        /// <summary>
        /// Reformats a date result only when a configuration is given, the field type is Date, the
        /// result exists and ExportGermanDate is set. In every other case the result is left
        /// untouched.
        /// </summary>
        public static void CheckDate(RecognitionResult result, FieldType type, ScriptConfiguration config)
        {
            if (config == null)
            {
                return;
            }
            if (type == FieldType.Date)
            {
                if (result != null)
                {
                    if (config != null)
                    {
                        if (config.ExportGermanDate)
                        {
                            DateTime date;
                            // The text is normalised and validated with the German locale 1031. A
                            // valid date is written with two-digit day and month and a four-digit
                            // year separated by dots. An invalid one keeps its text and is marked
                            // invalid.
                            var normalized = result.Text.NormalizeDate(1031);
                            if (DateValidation.IsDate(normalized, out date, 1031))
                            {
                                result.Text = date.ToString("dd.MM.yyyy");
                                result.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.MergeResults,
                                    MatchingValidity.None);
                            }
                            else
                            {
                                result.Validity = new ValidityContainer(ValidityState.Invalid,
                                    ValiditySource.MergeResults, MatchingValidity.None);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies per-field post-processing to whatever Results holds, walking every group and
        /// field of FieldConfigurationSet and skipping null groups and fields. MergeResults calls
        /// this after merging, so these steps see the merged results.
        /// </summary>
        public void RunPostActions()
        {
            if (Results != null)
            {
                if (FieldConfigurationSet != null)
                {
                    if (FieldConfigurationSet.FieldGroups != null)
                    {
                        foreach (FieldgroupConfiguration group in FieldConfigurationSet.FieldGroups)
                        {
                            if (group != null)
                            {
                                foreach (FieldConfiguration fieldConfiguration in group.Fields)
                                {
                                    if (fieldConfiguration != null)
                                    {
                                        if (fieldConfiguration.MultiField)
                                        {
                                            // A multi-field holds several results under one item
                                            // name, and each is processed separately.
                                            var multiResult = Results.GetMultiResultsFromFields(fieldConfiguration.ItemName);

                                            if (multiResult != null && multiResult.Count > 0)
                                            {
                                                if (fieldConfiguration.postCorrection != null)
                                                {
                                                    foreach (var result in multiResult)
                                                    {
                                                        // Correction is applied only to results whose
                                                        // validity state comes before Unsafe in
                                                        // ValidityState's order.
                                                        if (result.Validity.State < ValidityState.Unsafe)
                                                        {
                                                            result.Text =
                                                                fieldConfiguration.postCorrection.Correct(result.Text);
                                                        }

                                                        // With a post-correction configured, CorrectAmount
                                                        // runs here only; the loop below skips it for
                                                        // amounts in that case.
                                                        if (fieldConfiguration.Fieldtype == FieldType.Amount)
                                                        {
                                                            CorrectAmount(result, Results.Lcid, Configuration);
                                                        }
                                                    }
                                                }

                                                // CheckDate runs for every multi-result here,
                                                // whether or not a post-correction exists.
                                                foreach (var result in multiResult)
                                                {
                                                    if (fieldConfiguration.Fieldtype == FieldType.Amount && fieldConfiguration.postCorrection == null)
                                                    {
                                                        CorrectAmount(result, Results.Lcid, Configuration);
                                                    }
                                                    CheckDate(result, fieldConfiguration.Fieldtype, Configuration);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            RecognitionResult result = Results.GetResult(fieldConfiguration.ItemName);
                                            if (result != null)
                                            {
                                                // For single fields, states ordered before Unsafe
                                                // get the configured post-correction.
                                                if (result.Validity.State < ValidityState.Unsafe)
                                                {
                                                    if (fieldConfiguration.postCorrection != null)
                                                    {
                                                        result.Text = fieldConfiguration.postCorrection.Correct(result.Text);
                                                    }
                                                }
                                            }

                                            if (result != null)
                                            {
                                                // Results marked OcrAutoCorrected get the
                                                // post-correction whatever their state, so a result
                                                // that also passed the check above goes through
                                                // Correct a second time.
                                                if (result.RecognitionType == RecognitionType.OcrAutoCorrected)
                                                {
                                                    if (fieldConfiguration.postCorrection != null)
                                                    {
                                                        result.Text = fieldConfiguration.postCorrection.Correct(result.Text);
                                                    }
                                                }
                                            }

                                            if (result != null)
                                            {
                                                // Amounts are formatted after any post-correction,
                                                // so CorrectAmount sees the corrected text.
                                                if (fieldConfiguration.Fieldtype == FieldType.Amount)
                                                {
                                                    CorrectAmount(result, Results.Lcid, Configuration);
                                                }
                                            }
                                            // CheckDate is also called when result is null; it
                                            // then changes nothing, because it only touches a
                                            // non-null result.
                                            CheckDate(result, fieldConfiguration.Fieldtype, Configuration);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the merged results from FieldConfigurationSet group by group. It ends by running
        /// RunPostActions, which happens even when Results or the configuration set is null.
        /// </summary>
        public override void MergeResults()
        {
            if (Results != null)
            {
                if (FieldConfigurationSet != null)
                {
                    if (FieldConfigurationSet.FieldGroups != null)
                    {
                        foreach (FieldgroupConfiguration configuration in FieldConfigurationSet.FieldGroups)
                        {
                            // A related group is fetched in one call over the distinct, non-null
                            // item names of its fields, using the group's merge types,
                            // ForceOnePage and doctype settings. The outcome is added as one array
                            // with the group configuration.
                            if (configuration.FieldsRelated)
                            {
                                var fieldNames = configuration.Fields.Where(x => x != null).Select(c => c.ItemName).Distinct().ToArray();
                                RecognitionResult[] results = null;
                                if (configuration.MultiField)
                                {
                                    results = GetMultiRecognitionResults(configuration.Mergetypes, fieldNames, configuration.ForceOnePage, configuration.ExportForDoctypes, configuration.PriorizedDoctypes);
                                }
                                else
                                {
                                    results = GetRecognitionResult(configuration.Mergetypes, fieldNames, configuration.ForceOnePage, configuration.ExportForDoctypes, configuration.PriorizedDoctypes);
                                }

                                if (results != null)
                                {
                                    AddToResults(
                                        results,
                                        configuration);
                                }
                            }
                            else
                            {
                                if (configuration.Fields != null)
                                {
                                    foreach (FieldConfiguration fieldConfiguration in configuration.Fields)
                                    {
                                        RecognitionResult result = null;
                                        RecognitionResult[] Multiresults = null;

                                        // Multi-fields in unrelated groups use the field's merge
                                        // types and export doctypes but the group's
                                        // PriorizedDoctypes, while single fields below use the
                                        // field's own PriorizedDoctypes.
                                        if (fieldConfiguration.MultiField)
                                        {
                                            Multiresults = GetMultiRecognitionResults(fieldConfiguration.Mergetypes, fieldConfiguration.ItemName, fieldConfiguration.ExportForDoctypes, configuration.PriorizedDoctypes);
                                        }
                                        else
                                        {
                                            // GetFromField takes the value from another field's
                                            // result, and only when a classification result
                                            // exists. The object returned by Clone gets this
                                            // field's ItemName, so it is added under this field's
                                            // name.
                                            if (!String.IsNullOrEmpty(fieldConfiguration.GetFromField) && ClassificationResult != null)
                                            {
                                                result =
                                                    GetRecognitionResult(
                                                        fieldConfiguration.Mergetypes,
                                                        fieldConfiguration.GetFromField,
                                                        fieldConfiguration.ExportForDoctypes, fieldConfiguration.PriorizedDoctypes);
                                                if (result != null)
                                                {
                                                    result = (RecognitionResult)result.Clone();
                                                    result.ItemName = fieldConfiguration.ItemName;
                                                }
                                            }
                                            else
                                            {
                                                result =
                                                GetRecognitionResult(
                                                    fieldConfiguration.Mergetypes,
                                                    fieldConfiguration.ItemName,
                                                    fieldConfiguration.ExportForDoctypes, fieldConfiguration.PriorizedDoctypes);
                                            }

                                        }

                                        // A single result is added with its field configuration,
                                        // and a multi-result array with the group configuration.
                                        // If neither was found, nothing is added for the field.
                                        if (result != null)
                                        {
                                            AddToResults(result, fieldConfiguration);
                                        }
                                        else if (Multiresults != null)
                                        {
                                            AddToResults(Multiresults, configuration);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            RunPostActions();
        }
    }
}
