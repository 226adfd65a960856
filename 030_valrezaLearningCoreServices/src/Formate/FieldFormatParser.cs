/*
 * Checks a text against the formats configured for a field and returns a ParseResult with the
 * parsed value, display text, match flag and message. Parse walks the field's types in order and
 * keeps one shared result across them. Fixed-format types collect every matching format and, when
 * these disagree on a date, amount or percent, pick one by the profile's preferred order.
 * Special-format types try regex lists through ParseSpecialFormats and CheckSpecialFormat. A
 * value-list lookup and a default message finish the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.Normalizations;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using FormatProvider = valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.Learning.Core.Services.Formate
{
    public partial class FieldFormatParser : IFieldFormatParser
    {
        /// <summary>
        /// Static logger shared by every instance; it records missing formats, invalid order
        /// settings, selected formats and failed display-format lookups.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldFormatParser));

        /// <summary>
        /// Parses without a client, so client-specific order settings are not looked up.
        /// </summary>
        public ParseResult Parse(Field field, string textToParse)
        {
            ParseResult result = Parse(field, textToParse, Client.NonClientId);
            return result;
        }
        /// <summary>
        /// One ParseResult is built up across all field types. Several exits return it early, so
        /// later field types and the value-list step are skipped. Steps that come later can
        /// override values set by earlier ones.
        /// </summary>
        public ParseResult Parse(Field field, string textToParse, int clientId)
        {
            if (field == null) throw new ArgumentNullException("field");

            var result = new ParseResult();
            // Resolved from the kernel on every call; each user-facing message below is a
            // translated key.
            var translationService = Kernel.Instance.Get<ITranslationService>();

            //Leere Werte sind erlaubt: Alle Formatprüfungen werden überspringen.
            if (string.IsNullOrWhiteSpace(textToParse))
            {
                // Blank or whitespace-only text never reaches any format and comes back unmatched
                // with the "text is empty" message.
                result.Matched = false;
                var message = translationService.Translate(TranslationKeys.Text_ist_leer, TranslationKeys.Text_ist_leer);
                result.Message = message;
                return result;
            }

            // Stays false when the field has neither a FormatFieldType nor a
            // SpecialFormatFieldType; in that case the raw text is accepted further down.
            bool anyFormat = false;

            //Bei den FieldTypen JE FixenFormat muss es ein fertig geparstes Ergebnis geben
            foreach (var fieldType in field.FieldTypes)
            {
                if (fieldType is FormatFieldType)
                {
                    anyFormat = true;
                    FormatFieldType formatFieldType = fieldType as FormatFieldType;

                    IList<Format> formats = formatFieldType.AssignedFormats;
                    // Tracks whether this field type itself matched. ParsedValue may still hold a
                    // value left by an earlier FormatFieldType.
                    bool typeHasValue = false;

                    foreach (var format in formats)
                    {
                        // A format without a provider aborts the whole parse with a message naming
                        // the field and the format. No further formats or field types are tried.
                        if (format.FormatProvider == null)
                        {
                            var throughformatException = translationService.Translate(TranslationKeys.Feldp0_Formatp1_keinFormatprovider);
                            result.Message = string.Format(throughformatException, field.DisplayName, format.DisplayName);
                            return result;
                        }


                        // A format only counts when it returns a result whose InternalResult is
                        // not null. Its result and the format are then recorded in FormatResults
                        // and MatchedFormats.
                        FormatResult formatResult = format.NormalizeAndCheckForMatch(textToParse);
                        if (formatResult != null)
                        {
                            var parsedValue = formatResult.InternalResult;
                            if (parsedValue != null)
                            {
                                result.FormatResults.Add(formatResult);
                                formatResult.Format = format;
                                result.MatchedFormats.Add(format);

                                // A conflict means two formats produced different values. For
                                // example, "01.02.2020" read as 1 February by one format and 2
                                // January by another. The message names the field, the earlier
                                // value and the new one.
                                if (result.ParsedValue != null && !result.ParsedValue.Equals(parsedValue))
                                {
                                    result.HasFormatConflict = true;
                                    var errorString = translationService.Translate(TranslationKeys.Format_nicht_eindeutig);
                                    var multiformatException = String.Format(errorString, field.Name, result.ParsedValue, parsedValue);
                                    // Removes the midnight time part that date values print with,
                                    // so the conflict message shows only the dates.
                                    result.Message = multiformatException.Replace("00:00:00", "").Trim();
                                }

                                // The last matching format wins here; the selection below may
                                // replace this value.
                                result.ParsedValue = formatResult.InternalResult;
                                typeHasValue = true;
                            }
                        }

                    }

                    // Each flag is taken from either the field type or the field, so either one
                    // can request an order-based choice.
                    var isDate = formatFieldType.IsDateType() || field.IsDateType();
                    var isAmountOrNumber = formatFieldType.IsAmountOrNumberType() || field.IsAmountOrNumberType();
                    var isPercent = formatFieldType.IsPercent() || field.IsPercent();

                    var determnationRequired = isDate || isAmountOrNumber || isPercent;
                    // FormatResults is shared across field types, so this count also includes
                    // matches from earlier FormatFieldTypes.
                    var isMoreThenOnePassed = result.FormatResults.Count > 1;

                    // Even without a conflict, several matches for a date, amount or percent
                    // trigger a choice by preferred order.
                    var trySelectOnly = determnationRequired && isMoreThenOnePassed;

                    if (result.HasFormatConflict || trySelectOnly)
                    {
                        bool selectHasWorkt = false;

                        if (determnationRequired)
                        {
                            // The preferred date and amount orders come from the default profile.
                            // A client-specific value is used when the client's external number
                            // finds one; otherwise the global value applies.
                            var defaultProfile = GetDefaultProfile();


                            var externalClientCode = "";
                            // The client is only looked up for positive ids. If the id is not
                            // positive or no client is found, the code stays empty.
                            if (clientId > 0)
                            {
                                var clientService = Kernel.Instance.Get<IClientService>();
                                Client client = clientService.Get(clientId);
                                if (client != null)
                                {
                                    externalClientCode = client.ExternalNumber;
                                }
                            }

                            FormatResult selected = null;
                            /* Select only where it makes sense */
                            if (isDate)
                            {
                                // Defaults to "dMy". The configured string is reduced to a
                                // day/month/year order and must yield exactly three letters to be
                                // usable.
                                var orderDMy = defaultProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.DateTimeFormat_DEFAULT_ORDER, "dMy", externalClientCode);
                                if (!string.IsNullOrWhiteSpace(orderDMy))
                                {
                                    var order = FormatStringExtractor.GetDMYFromFormatString(orderDMy);
                                    if (!string.IsNullOrWhiteSpace(order) && order.Length == 3)
                                    {
                                        //Select date with preferred order ..
                                        foreach (var res in result.FormatResults)
                                        {
                                            // Takes the first successful result whose date format
                                            // string reduces to the same order. Result order
                                            // follows the order in which formats matched above.
                                            if (res.Success)
                                            {
                                                var fp = res.Format.FormatProvider as FormatProvider.DateTimeFormatProvider;
                                                if (fp != null)
                                                {
                                                    var dmySel = FormatStringExtractor.GetDMYFromFormatString(fp.FormatString);
                                                    if (dmySel == order)
                                                    {
                                                        selected = res;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An order that does not reduce to three letters is only
                                        // logged, and nothing is selected.
                                        _log.ErrorFormat("{0} ist keine gültige Datumreihenfolge! (e.g. 'dMy')", orderDMy);
                                    }
                                }
                            }
                            else if (isAmountOrNumber || isPercent)
                            {
                                // Defaults to ".,": group separator first, then decimal separator.
                                // The value must be exactly two characters.
                                var order = defaultProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.AmountFormat_DEFAULT_ORDER, ".,",
                                    externalClientCode);
                                if (!string.IsNullOrWhiteSpace(order))//Db gives redudant defaults
                                {
                                    if (!string.IsNullOrWhiteSpace(order) && order.Length == 2)
                                    {

                                        /* Select highest number of decimals first */
                                        var onlyOrdered = new List<FormatResult>();
                                        foreach (var res in result.FormatResults)
                                        {
                                            if (res.Success)
                                            {
                                                var fp = res.Format.FormatProvider as FormatProvider.AmountFormatProvider;
                                                if (fp != null)
                                                {
                                                    // Builds the same two-character key from the
                                                    // provider. For example, group "." plus decimal ","
                                                    // gives ".,", so "1.234,50" read by such a format is
                                                    // kept.
                                                    var orderStr = fp.NumberGroupSeparator + fp.NumberDecimalSeparator;
                                                    if (orderStr == order)
                                                    {
                                                        onlyOrdered.Add(res);
                                                    }
                                                }
                                            }
                                        }

                                        // Among formats with the preferred separators, the one
                                        // with the most decimal digits wins. On a tie, a format
                                        // without thousands grouping comes before one with it
                                        // (false sorts before true). For example, results with 2
                                        // and 0 decimal digits give the 2-digit one.
                                        var listToCheck = onlyOrdered.OrderByDescending(x => (x.Format.FormatProvider as FormatProvider.AmountFormatProvider)?.DecimalDigits).ThenBy(x => (x.Format.FormatProvider as FormatProvider.AmountFormatProvider)?.HasThousands)
                                                .ToList();

                                        selected = listToCheck.FirstOrDefault();
                                    }
                                    else
                                    {
                                        _log.ErrorFormat("{0} ist keine gültige Betragsreihenfolge! (e.g. '.,')", order);
                                    }
                                }

                            }

                            // A successful choice resolves any conflict: the value, its
                            // default-format text and a match are set, and the conflict message is
                            // cleared.
                            if (selected != null)
                            {
                                _log.InfoFormat("{0} selected for {1}", selected, textToParse);
                                selectHasWorkt = true;//we'll still collect the remaining detected formats for the corresponding field
                                result.ParsedValue = selected.InternalResult;
                                result.ParsedText = selected.InternalResult.ToStringByDefaultFormat();
                                result.Matched = true;
                                result.Message = string.Empty;

                            }
                        }


                        // An unresolved conflict ends the parse unmatched. The conflict message is
                        // kept if one was set, otherwise the generic "several formats" text is
                        // used.
                        if (result.HasFormatConflict && !selectHasWorkt)
                        {
                            result.ParsedValue = null;
                            result.ParsedText = string.Empty;
                            result.Matched = false;
                            // If a choice was needed only because several formats matched with
                            // equal values and nothing was selected, this branch is skipped and
                            // the last matched value stands.
                            result.Message = result.Message ?? translationService.Translate(TranslationKeys.Mehrere_Formate);
                            return result;
                        }
                    }

                    //value only available if at least one format matches
                    if (result.FormatResults.Any() && result.ParsedValue != null)
                    {
                        try
                        {
                            // The display format comes from the first doctype setting of the
                            // field's behaviour container. It only replaces ParsedText when one of
                            // the matched formats has that display format's id. A missing service
                            // or setting simply leaves the text unchanged, and any exception is
                            // only logged as a warning.
                            var fieldBehaviourService = Kernel.Instance.TryGet<ICompletionFieldBehaviorService>();
                            DoctypeDisplaySettingContainer doctypeSettingContainer = fieldBehaviourService?.GetSettingContainer(field.Id);
                            DoctypeDisplaySetting doctypeDisplaySetting = doctypeSettingContainer?.DoctypeSettings.FirstOrDefault();
                            if (result.FormatResults.Any(x => x.Format.Id == doctypeDisplaySetting?.DisplayFormat.Id))
                            {
                                result.ParsedText = doctypeDisplaySetting.DisplayFormat?.FormatProvider.ToString(result.ParsedValue);
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Warn(e);
                        }

                        // Without a display-format text, the value's default formatting is used;
                        // this also covers a text left blank by the display step.
                        if (string.IsNullOrWhiteSpace(result.ParsedText))
                        {
                            result.ParsedText = result.ParsedValue.ToStringByDefaultFormat();
                        }
                    }

                    // Each FormatFieldType must match at least one of its own formats. A value
                    // carried over from an earlier type does not satisfy this check.
                    if (result.ParsedValue == null || !typeHasValue)
                    {
                        result.Message = translationService.Translate(TranslationKeys.Ungültiges_Format);
                        result.Matched = false;
                        return result;
                    }

                    result.Matched = true;
                }

                //Bei den FieldTypen JE SpecialFormatFieldType muss es IRGENDEIN geparstes Ergebnis geben
                if (fieldType is SpecialFormatFieldType)
                {
                    // Special formats only need one of their formats to match.
                    // ParseSpecialFormatFieldType may replace the shared result with a fresh one,
                    // which then drops matches recorded by earlier format types.
                    anyFormat = true;
                    SpecialFormatFieldType specialFormatFieldType = fieldType as SpecialFormatFieldType;

                    bool retvalue = ParseSpecialFormatFieldType(textToParse, specialFormatFieldType, ref result);


                    // All() is true for an empty value-list collection, so a field without value
                    // lists counts as list-only here.
                    var isValueListOnly = field.ValueLists.All(x => x != null && x.AllowNonListValues == false);
                    var isNormalized = field.NormalizationContainerId > 0;
                    // A failed special format ends the parse unless the field is both list-only
                    // and normalized. In that case the value-list lookup below still gets the
                    // chance to decide.
                    if (retvalue == false && (!isValueListOnly || !isNormalized))
                    {
                        return result;
                    }

                }
            }

            // if there were no formats at all, just treat it as OK
            if (!anyFormat)
            {
                // With no format field types at all, the raw text is accepted unchanged as both
                // value and display text.
                _log.WarnFormat("Es sind für das Feld {0} keine Formate vorhanden!", field.Name);
                result.ParsedValue = textToParse;
                result.ParsedText = textToParse;
                result.Matched = true;
                return result;
            }

            if (field.ValueListIds.Any())
            {
                var valueService = Kernel.Instance.Get<IValueService>();

                // A value row found for the text, scoped by client id, replaces whatever the
                // formats produced. Any other return marks the parse unmatched, even after a
                // successful format match.
                var valueRow = valueService.GetInternalValue(field, textToParse, clientId);
                if (valueRow is IValueRow)
                {
                    result.ParsedValue = valueRow;
                    result.ParsedText = ((IValueRow)valueRow).ToString() ?? "";
                    result.Matched = true;
                    // A value-list hit with no format result breaks into an attached debugger only
                    // once and otherwise has no effect.
                    if (!result.FormatResults.Any())
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Es muss mindestens ein Format getroffen haben!");
                    }
                }
                else
                {
                    result.ParsedValue = null;
                    result.ParsedText = null;
                    result.Matched = false;
                }
            }

            // Every unmatched exit that reaches this point without a message gets the generic
            // invalid-format text.
            if (result.Matched == false && string.IsNullOrWhiteSpace(result.Message))
            {
                var defaultMessage = translationService.Translate(TranslationKeys.Format_ungültig2);
                result.Message = defaultMessage;
            }

            return result;
        }

        /// <summary>
        /// Returns null when no profile service is registered or when it throws; the exception is
        /// only logged.
        /// </summary>
        private static Profile GetDefaultProfile()
        {
            try
            {
                var profileService = Kernel.Instance.TryGet<IProfileService>();
                Profile profile = profileService?.GetDefaultProfile();
                return profile;
            }
            catch (Exception e)
            {
                _log.Error(e);
                return null;
            }
        }


        /// <summary>
        /// Runs the type's assigned special formats in order. It returns true as soon as one
        /// accepts the text, and writes the outcome into the caller's result.
        /// </summary>
        public bool ParseSpecialFormatFieldType(string textToParse, SpecialFormatFieldType specialFormatFieldType, ref ParseResult result)
        {
            List<SpecialFormat> specialFormats = specialFormatFieldType.AssignedSpecialFormats;

            var parseRetvalue = ParseSpecialFormats(textToParse, ref result, specialFormats);
            return parseRetvalue;
        }

        /// <summary>
        /// One recognition service is reused for all formats. Each format first normalizes the
        /// original text with its own normalizations, so normalizations do not carry over between
        /// formats.
        /// </summary>
        private bool ParseSpecialFormats(string textToParse, ref ParseResult result, List<SpecialFormat> specialFormats)
        {
            RegexListRecognitionService sfRegExService = new RegexListRecognitionService();
            foreach (SpecialFormat sFormat in specialFormats)
            {
                string normalized = sFormat.RunNormalizations(textToParse);

                if (sFormat.RegexList != null)
                {
                    // Replaces the caller's result with the check's fresh result. After a full
                    // failed run, the result holds the outcome of the last format that had a regex
                    // list, including any forbidden-character message.
                    result = CheckSpecialFormat(sfRegExService, normalized, sFormat, sFormat.RegexList);

                    if (result.Matched)
                    {
                        return true;
                    }
                }
                else//Schluckt alles
                {
                    // A format without a regex list accepts any normalized text, so special
                    // formats listed after it are never tried.
                    result.Matched = true;
                    result.ParsedText = normalized;
                    result.ParsedValue = normalized;
                    return true;
                }
            }
            // If the list is empty, the result passed in is returned untouched.
            return false;
        }

        /// <summary>
        /// Entry point that returns the result instead of a bool; the caller reads Matched. An
        /// empty list yields a new, unchanged ParseResult.
        /// </summary>
        public ParseResult ParseSpecialFormats(string textToParse, List<SpecialFormat> specialFormats)
        {
            ParseResult result = new ParseResult();
            ParseSpecialFormats(textToParse, ref result, specialFormats);
            return result;
        }


        /// <summary>
        /// A text with a forbidden character of the special format fails with a message naming them;
        /// else it matches when a regex of the list matches it whole.
        /// </summary>
        private static ParseResult CheckSpecialFormat(RegexListRecognitionService regexListRecognitionService, string text, SpecialFormat specialFormat, RegexList regexList)
        {
            var result = new ParseResult();
            // A null forbidden-character list counts as empty. The check keeps the list's order
            // and any repeats, so a character listed twice is reported twice.
            var forbidden = (specialFormat.ForbiddenCharacters ?? new List<char>()).Where(c => text != null && text.IndexOf(c) >= 0).ToList();
            if (forbidden.Any())
            {
                // Looked up by key, with the German text as the fallback when no translation
                // exists.
                var message = Kernel.Instance.Get<ITranslationService>().Translate("Sonderformat_p0_unerlaubte_Zeichen_p1", "Sonderformat {0}: unerlaubte Zeichen {1}");
                result.Message = string.Format(message, specialFormat.Name, GetConnectedChars(forbidden));
                return result;
            }
            // Only a match sets value and text, both as the normalized text; otherwise they stay
            // unset.
            result.Matched = regexListRecognitionService.Recognize(text, regexList);
            if (result.Matched)
            {
                result.ParsedText = text;
                result.ParsedValue = text;
            }
            return result;
        }

        /// <summary>
        /// Joins the characters with ", ". For example, '#' and '$' build "#, $, ", and trimming
        /// the trailing comma and space gives "#, $".
        /// </summary>
        private static string GetConnectedChars(IEnumerable<char> vorbiddenChars)
        {
            string allChars = string.Empty;
            foreach (char c in vorbiddenChars)
            {
                allChars += c + ", ";
            }
            return allChars.Trim(' ', ',');
        }
    }
}
