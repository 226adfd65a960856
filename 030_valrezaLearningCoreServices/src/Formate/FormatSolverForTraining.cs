/*
 * Settles which format applies to a recognized text for training. The CI service's
 * CheckTrainingItem runs the candidate formats against the text. If it reports an unresolved
 * conflict, the code either flags the result as manually chosen (for learning-sourced recognition)
 * or tries to narrow the results to one format. It narrows them using a date-order or
 * amount-separator value read from the chosen profile, passing the client's external number.
 * Exceptions during that narrowing are logged and swallowed. A blank text or a non-format field
 * returns null without calling the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureIntelligence.Services.Normalizations;
using valreza.Learning.Core.Services.Formate;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.Formate
{
    public static class FormatSolverForTraining
    {
        /// <summary>
        /// One logger is shared by every call; it records the chosen result, invalid profile values
        /// and swallowed exceptions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FormatSolverForTraining));

        /// <summary>
        /// checks the possible formats for a recText and a field
        /// </summary>
        /// <param name="recText">rec text the potencial priors are checked</param>
        /// <param name="field"><see cref="Field"/> is used to determine the priors</param>
        /// <param name="completionInternalValue"><see cref="Learning.Core.Normalization.TextNormalization().CompletionInternalValueNormalize()">TextNormalization.CompletionInternalValueNormalize()</see></param>
        /// <param name="recognitionResult"><see cref="RecognitionResult"/> contains  infos, that cann be used for the PriorToRecPrio </param>
        /// <param name="possibleFormats"><see cref="Format"/> if null they will be taken from field</param>
        /// <param name="chosenProfile"><see cref="Profile"/> need to check the possible format resolution settings</param>
        /// <param name="clientId">id of the client (lienktOhneAbweichzeitraum)</param>
        /// <returns></returns>
        public static FormatMatchResult GetFormatMatchResult(string recText, Field field, IList<Format> possibleFormats, object completionInternalValue = null, RecognitionResult recognitionResult = null, Profile chosenProfile = null, int clientId = -1)
        {
            // Both conditions must hold before any service is touched; otherwise control falls
            // through to the final null return.
            if (!string.IsNullOrWhiteSpace(recText) && field.IsFormatField())
            {
                // An empty list counts as absent, so a caller passing an empty list still gets the
                // field's own formats.
                if (possibleFormats == null || !possibleFormats.Any())
                {
                    possibleFormats = field.GetFormats();
                }

                // The CI service is resolved from the IoC kernel on each call rather than held in
                // a field.
                ICIService ciSrv = IoC_Kernel.Kernel.Instance.Get<ICIService>();

                StandardFormatMatchResult formatMatchResult = ciSrv.CheckTrainingItem(recText, completionInternalValue, field, possibleFormats, clientId, chosenProfile, null);
                // Without an unresolved conflict the service result is returned exactly as
                // produced.
                if (formatMatchResult.HasUnresolvedFormatConflict)
                {
                    // For learning-sourced recognition, the result is only flagged as manually
                    // chosen; its format results are left as they are and no profile value is
                    // applied.
                    if (recognitionResult != null && recognitionResult.RecognitionSource.IsLearning())
                    {
                        formatMatchResult.ManualChosenFormat = true;
                    }
                    else
                    {
                        // Any exception in the narrowing is logged in the catch below, and the
                        // result is still returned with whatever changes were already made.
                        try
                        {
                            if (formatMatchResult.FormatResults.Any())
                            {
                                // we force some resolutions based on data defined by custom profile settings

                                string clientExternalNumber = string.Empty;
                                // The default clientId of -1, or any non-positive id, skips the
                                // client lookup. The external number then stays empty, and so does
                                // a client that is not found.
                                if (clientId > 0)
                                {
                                    IClientService clientSrv = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                                    Client client = clientSrv.Get(clientId);

                                    if (client != null)
                                    {
                                        clientExternalNumber = client.ExternalNumber;
                                    }
                                }

                                bool isAmountField = field.IsAmountOrNumberType();
                                bool isDateField = field.IsDateType();

                                // Date is tested before amount, so a field reporting both types
                                // gets only the date narrowing.
                                if (isDateField)
                                {
                                    // "dMy" is passed as the default value for the date-order
                                    // setting.
                                    string forcedDateOrder = chosenProfile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.DateTimeFormat_DEFAULT_ORDER, "dMy", clientExternalNumber);
                                    if (!string.IsNullOrWhiteSpace(forcedDateOrder))
                                    {
                                        // The setting goes through the same extractor as each
                                        // candidate's format string below, so the two are compared
                                        // in the same reduced form; only a three-character result
                                        // is accepted.
                                        string recognizedDateOrder = FormatStringExtractor.GetDMYFromFormatString(forcedDateOrder);
                                        //check forced date format, must include d m and y only!
                                        if (!string.IsNullOrWhiteSpace(recognizedDateOrder) && recognizedDateOrder.Length == 3)
                                        {
                                            FormatResult matchingDateResult = null;
                                            // The first successful date-time result whose
                                            // extracted order equals the setting wins. Later
                                            // matches are ignored, so the order of FormatResults
                                            // decides ties.
                                            foreach (FormatResult fr in formatMatchResult.FormatResults)
                                            {
                                                if (fr.Success &&
                                                    fr.Format.FormatProvider is DateTimeFormatProvider dateTimeFormatProvider)
                                                {
                                                    string chosenDateOrder = FormatStringExtractor.GetDMYFromFormatString(dateTimeFormatProvider.FormatString);
                                                    if (chosenDateOrder == recognizedDateOrder)
                                                    {
                                                        matchingDateResult = fr;
                                                        break;
                                                    }
                                                }
                                            }

                                            // If no candidate matches, the list and the conflict
                                            // flag stay unchanged and the conflict remains for the
                                            // caller.
                                            if (matchingDateResult != null)
                                            {
                                                _log.InfoFormat("{0} selected for {1}", matchingDateResult, formatMatchResult.InputText);

                                                // The list is cut to the single matching result and
                                                // HasFormatConflict is cleared, leaving exactly one
                                                // format for the text.
                                                formatMatchResult.FormatResults.Clear();
                                                formatMatchResult.FormatResults.Add(matchingDateResult);
                                                formatMatchResult.HasFormatConflict = false;
                                            }
                                        }
                                        else
                                        {
                                            // An extracted order that is empty or not three
                                            // characters long only produces this log entry; the
                                            // results are not touched.
                                            _log.ErrorFormat("{0} ist keine gültige Datumreihenfolge! für {1} (e.g. 'dMy')", forcedDateOrder, ProfileCustomSettingConstants.DateTimeFormat_DEFAULT_ORDER);
                                        }
                                    }
                                }
                                else if (isAmountField)
                                {

                                    // ".," is passed as the default; the value is read as group
                                    // separator followed by decimal separator.
                                    string forcedAmountOrder = chosenProfile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.AmountFormat_DEFAULT_ORDER, ".,", clientExternalNumber);
                                    if (!string.IsNullOrWhiteSpace(forcedAmountOrder))
                                    {
                                        // Exactly two characters are required: one group separator
                                        // and one decimal separator.
                                        if (forcedAmountOrder.Length == 2)
                                        {
                                            FormatResult matchingAmountResult = null;
                                            foreach (FormatResult fr in formatMatchResult.FormatResults)
                                            {
                                                if (fr.Success &&
                                                   fr.Format.FormatProvider is AmountFormatProvider dateTimeFormatProvider)
                                                {
                                                    // Concatenating group then decimal separator gives
                                                    // the comparison key. For example, a provider with
                                                    // group "." and decimal "," yields ".,", matching
                                                    // the default for text like 1.234,56.
                                                    string chosenAmountOrder = dateTimeFormatProvider.NumberGroupSeparator + dateTimeFormatProvider.NumberDecimalSeparator;
                                                    if (chosenAmountOrder == forcedAmountOrder)
                                                    {
                                                        matchingAmountResult = fr;
                                                        break;
                                                    }
                                                }
                                            }

                                            // As with dates, no match leaves the conflict in place
                                            // and the list unchanged.
                                            if (matchingAmountResult != null)
                                            {
                                                _log.InfoFormat("{0} selected for {1}", matchingAmountResult, formatMatchResult.InputText);

                                                formatMatchResult.FormatResults.Clear();
                                                formatMatchResult.FormatResults.Add(matchingAmountResult);
                                                formatMatchResult.HasFormatConflict = false;
                                            }
                                        }
                                        else
                                        {
                                            // A setting whose length is not two is only logged;
                                            // the format results stay as they were.
                                            _log.ErrorFormat("{0} ist keine gültige Betragsreihenfolge! für {1} (e.g. '.,')", forcedAmountOrder, ProfileCustomSettingConstants.AmountFormat_DEFAULT_ORDER);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }

                // The result is returned whether or not the conflict was resolved, so callers must
                // check the conflict flags themselves.
                return formatMatchResult;
            }

            // A null return tells the caller that no format check was performed at all, as opposed
            // to a check that found a conflict.
            if (_log.IsDebugEnabled) _log.DebugFormat("No Format Match Check");
            return null;
        }
    }
}
