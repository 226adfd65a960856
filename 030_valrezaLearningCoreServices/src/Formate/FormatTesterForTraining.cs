/*
 * Tests recognised text against a field's formats during training and returns the match result, or
 * null when the text is blank or the field is neither a format field nor a special format field.
 * For format fields the check itself is done by the ICIService resolved from the IoC kernel. If
 * that check reports an unresolved conflict, the code either marks the choice as manual (learning
 * sources) or tries to narrow the successful results to one, using the profile's default date
 * order or amount separator setting. For special format fields, each SpecialFormatFieldType of the
 * field is parsed in turn until one matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureIntelligence.Services.Normalizations;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.Services.Formate
{
    /// <summary>
    /// Class to test an input string against a format
    /// </summary>
    public static class FormatTesterForTraining
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FormatTesterForTraining));

        /// <summary>
        /// Gets the format match result used in training process
        /// </summary>
        /// <param name="recText">The Text of the RecognitionField.</param>
        /// <param name="field">The field.</param>
        /// <param name="possibleFormats"></param>
        /// <param name="completionInternalValue">The Completion Internal Value.</param>
        /// <param name="recognitionResult"></param>
        /// <param name="chosenProfile"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public static FormatMatchResult GetFormatMatchResult(
            string recText,
            Domain.Entities.Recognition.Field field,
            IList<Format> possibleFormats,
            object completionInternalValue = null,
            RecognitionResult recognitionResult = null,
            Profile chosenProfile = null,
            int clientId = -1
        )
        {
            // Null, empty or whitespace text skips every check and falls through to the final
            // return null.
            if (!String.IsNullOrWhiteSpace(recText))
            {
                var isFormatField = field.IsFormatField();
                var isSpecialFormatField = field.IsSpecialFormatField();
                //Get FormatMatchResult Object and try to get Matching Format
                if (isFormatField)
                {
                    // The field's own formats are used only when the caller passes null or an
                    // empty list, so a non-empty caller list always takes precedence.
                    if (possibleFormats == null || !possibleFormats.Any())
                    {
                        possibleFormats = field.GetFormats();
                    }

                    var iciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
                    var formatMatch = 
                        iciService.CheckTrainingItem(recText ,completionInternalValue, field, possibleFormats, clientId, chosenProfile);
                    // Everything below only adjusts the result of CheckTrainingItem; when there is
                    // no unresolved conflict it is returned untouched.
                    if (formatMatch.HasUnresolvedFormatConflict)
                    {
                        // For a learning recognition source the conflict is not resolved here,
                        // only flagged as a manual choice, and the results are left as they are.
                        if (recognitionResult != null && recognitionResult.RecognitionSource.IsLearning())
                        {
                            formatMatch.ManualChosenFormat = true;
                        }
                        else
                        {
                            var profile = chosenProfile;
                            // Any exception while resolving, including from the client lookup or
                            // the profile settings, is logged and swallowed, and formatMatch is
                            // returned as it stands at that point.
                            try
                            {
                                if (formatMatch.FormatResults.Any())
                                {
                                    // extKunde stays empty when clientId is not positive (the
                                    // default is -1) or no client is found, and is then passed as
                                    // the client argument of the setting lookups below.
                                    string extKunde = String.Empty;
                                    if (clientId > 0)
                                    {
                                        var clientServices =
                                            IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
                                        var client = clientServices.Get(clientId);
                                        if (client != null)
                                        {
                                            extKunde = client.ExternalNumber;
                                        }
                                    }

                                    var isAmount = field.IsAmountOrNumberType();
                                    var isDate = field.IsDateType();
                                    // The date check runs first, so a field that is both a date
                                    // type and an amount or number type is only resolved by date
                                    // order.
                                    if (isDate)
                                    {
                                        // "dMy" is passed as the default value of the lookup; a
                                        // blank result skips resolution without logging.
                                        var dmy = profile.GetCustomSettingValueForClientOrGlobal(
                                            ProfileCustomSettingConstants.DateTimeFormat_DEFAULT_ORDER, "dMy", extKunde);
                                        if (!string.IsNullOrWhiteSpace(dmy))
                                        {
                                            string dmyRead = FormatStringExtractor.GetDMYFromFormatString(dmy);
                                            // Only an order of exactly three characters is
                                            // accepted; anything else is logged as an error and
                                            // the conflict stays in place.
                                            if (!string.IsNullOrWhiteSpace(dmyRead) && dmyRead.Length == 3)
                                            {
                                                // The first successful result whose
                                                // DateTimeFormatProvider yields the same order wins;
                                                // failed results and results with other provider
                                                // types are never chosen, and later matches are
                                                // ignored.
                                                FormatResult keeper = null;
                                                foreach (FormatResult fResult in formatMatch.FormatResults)
                                                {
                                                    if (fResult.Success)
                                                    {
                                                        if (fResult.Format.FormatProvider is DateTimeFormatProvider dtfp)
                                                        {
                                                            var dtDMY = FormatStringExtractor.GetDMYFromFormatString(dtfp.FormatString);
                                                            if (dtDMY == dmyRead)
                                                            {
                                                                keeper = fResult;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                // On a winner the results are reduced to that single
                                                // entry and the conflict flag is cleared; without
                                                // one, all results and the conflict remain.
                                                if (keeper != null)
                                                {
                                                    _log.InfoFormat("{0} selected for {1}" , keeper , formatMatch.InputText);
                                                    formatMatch.FormatResults.Clear();
                                                    formatMatch.FormatResults.Add(keeper);
                                                    formatMatch.HasFormatConflict = false;
                                                }
                                            }
                                            else
                                            {
                                                _log.ErrorFormat("{0} ist keine gültige Datumreihenfolge! für {1} (e.g. 'dMy')",
                                                    dmy, ProfileCustomSettingConstants.DateTimeFormat_DEFAULT_ORDER);
                                            }
                                        }
                                    }
                                    else if (isAmount)
                                    {
                                        // ".," is passed as the default value; it is compared
                                        // against the group separator followed by the decimal
                                        // separator of each amount provider.
                                        var amt = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.AmountFormat_DEFAULT_ORDER, ".,", extKunde);
                                        if (!string.IsNullOrWhiteSpace(amt))
                                        {
                                            // The setting must be exactly two characters long, one
                                            // per separator; any other length is logged as an
                                            // error and leaves the conflict unresolved.
                                            if (amt.Length == 2)
                                            {
                                                FormatResult keeper = null;
                                                foreach (FormatResult fResult in formatMatch.FormatResults)
                                                {
                                                    if (fResult.Success)
                                                    {
                                                        if (fResult.Format.FormatProvider is AmountFormatProvider afp)
                                                        {
                                                            // Example: a provider with group separator "." and
                                                            // decimal separator "," gives ".,", which matches
                                                            // the default ".,"; a provider with "," and "."
                                                            // gives ",." and is skipped.
                                                            string seps = afp.NumberGroupSeparator + afp.NumberDecimalSeparator;
                                                            if (seps == amt)
                                                            {
                                                                keeper = fResult;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                // Same reduction as for dates: keep only the chosen
                                                // result and clear the conflict flag, otherwise
                                                // leave everything unchanged.
                                                if (keeper != null)
                                                {
                                                    _log.InfoFormat("{0} selected for {1}" , keeper, formatMatch.InputText);
                                                    formatMatch.FormatResults.Clear();
                                                    formatMatch.FormatResults.Add(keeper);
                                                    formatMatch.HasFormatConflict = false;
                                                }
                                            }
                                            else
                                            {
                                                _log.ErrorFormat("{0} ist keine gültige Betragsreihenfolge! für {1} (e.g. '.,')", amt ,ProfileCustomSettingConstants.AmountFormat_DEFAULT_ORDER);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }

                    return formatMatch;
                }

                // Reached only for fields that are not format fields, since format fields always
                // return above.
                if (isSpecialFormatField)
                {
                    var fieldFormatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();

                    // Field types that are not SpecialFormatFieldType are skipped; the first
                    // successful parse returns immediately, so later special types are never
                    // tried.
                    foreach (FieldType fieldType in field.FieldTypes)
                    {
                        var specialFormatFieldType = fieldType as SpecialFormatFieldType;
                        if (specialFormatFieldType != null)
                        {
                            // A fresh ParseResult is created for each field type and filled by the
                            // parser through the ref parameter, so no state carries over between
                            // attempts.
                            var parseResult = new ParseResult();

                            var formatMatched =
                                fieldFormatParser.ParseSpecialFormatFieldType(recText, specialFormatFieldType,
                                    ref parseResult);

                            if (formatMatched)
                            {
                                return new SpecialFormatMatchResult(recText, parseResult.Matched);
                            }
                        }
                    }

                    // When no special type matches, a non-null result with a false match flag is
                    // returned rather than null.
                    return new SpecialFormatMatchResult(recText, false);
                }
            }
            else
            {
                if (_log.IsDebugEnabled) _log.DebugFormat("No Format Match Check");
            }

            return null;
        }
    }
}
