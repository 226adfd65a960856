/*
 * Checks every completion field-behaviour setting container and gives each per-doctype setting a
 * valid display and export format, preferring a fixed pattern chosen by the field's kind.
 * SetDefaultFormats gets the containers and the default profile's relevant fields from the kernel,
 * deletes containers whose field is no longer relevant, and then works through each
 * DoctypeSettings entry. For each entry, SetDefaultFormat first fills in missing or foreign
 * formats, and then one display/export pair of Process helpers, picked by field name or field
 * type, narrows the choice. Every helper changes the setting in place and returns true only when
 * it replaced a format; the caller ORs these results and calls Update only for containers that
 * changed. SetDefaultFormat has to run before the helpers, because they call Clone on
 * DisplayFormat and ExportFormat, which would fail on null.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Has only static members; the logger is the only shared state.
    /// </summary>
    public class FormatHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (FormatHelper));

        /// <summary>
        /// Returns true when at least one container was changed and persisted through Update;
        /// deleted containers do not count. The run time is logged whatever the outcome.
        /// </summary>
        public static bool SetDefaultFormats()
        {
            var sw = new Stopwatch();
            sw.Start();
            var someDefaultFormatsSet = false;
            var completionFieldBehavior = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var displaySettingContainers = completionFieldBehavior.GetAllSettingContainers();

            var profileSvc = Kernel.Instance.Get<IProfileService>();
            var defaultProfile = profileSvc.GetDefaultProfile();

            // Serves as the existence test for containers: a container whose FieldId matches no Id
            // in this list is deleted. If the list is empty, All is true for every container, so
            // every container is deleted.
            var relevantFieldsForProfileOnDefault = profileSvc.GetRelevantFieldsAndColumnsForProfile(defaultProfile);
            foreach (var displaySettingContainer in displaySettingContainers)
            {
                // Prüfung, ob es den Container überhaupt noch gibt
                if (relevantFieldsForProfileOnDefault.All(x => x.Id != displaySettingContainer.FieldId))
                {
                    // Continue after Delete so that a removed container is neither examined
                    // further nor passed to Update.
                    completionFieldBehavior.Delete(displaySettingContainer);
                    continue;
                }

                // Reset for each container, so Update is called only for containers that actually
                // changed.
                var someDefaultFormatSetForContainer = false;
                foreach (var setting in displaySettingContainer.DoctypeSettings)
                {
                    // These candidate formats are the only values a setting may end up with; every
                    // helper below picks from this list.
                    var formats = setting.Field.GetFormats();
                    // Skipping empty lists also protects SetDefaultFormat, which calls First and
                    // would throw on an empty list.
                    if (!formats.Any()) // Wenn es keine Formate gibt, wird auch kein DefaultFormat gesetzt ...
                        continue;

                    // The call stands on the left of the OR so it always runs; with the flag on
                    // the left, short-circuiting would skip the call once the flag is true. For
                    // example, if the flag is already true and the call changes nothing, the flag
                    // stays true.
                    someDefaultFormatSetForContainer = SetDefaultFormat(setting, formats) || someDefaultFormatSetForContainer;
                    // Branch order decides the format family and the first match wins: the name
                    // checks for Quantity and AccountingPeriod come before the type checks, so
                    // Quantity gets number formats even if it would also count as an amount type.
                    if (setting.Field.InternalName == "Quantity")
                    {
                        someDefaultFormatSetForContainer = ProcessDisplayNumberFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                        someDefaultFormatSetForContainer = ProcessExportNumberFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                    }
                    else if (setting.Field.InternalName == "AccountingPeriod")
                    {
                        // Month and year only; in a .NET custom format string the backslash makes
                        // the slash literal rather than the culture's date separator.
                        someDefaultFormatSetForContainer = ProcessDisplayDateFormat(formats, setting, "MM\\/yyyy") ||
                                                           someDefaultFormatSetForContainer;
                        someDefaultFormatSetForContainer = ProcessExportDateFormat(formats, setting, "dd.MM.yyyy") ||
                                                           someDefaultFormatSetForContainer;
                    }
                    else if (setting.Field.IsAmountType())
                    {
                        someDefaultFormatSetForContainer = ProcessDisplayAmountFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                        someDefaultFormatSetForContainer = ProcessExportAmountFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                    }
                    else if (setting.Field.IsDateType())
                    {
                        someDefaultFormatSetForContainer = ProcessDisplayDateFormat(formats, setting, "dd.MM.yyyy") ||
                                                           someDefaultFormatSetForContainer;
                        someDefaultFormatSetForContainer = ProcessExportDateFormat(formats, setting, "dd.MM.yyyy") ||
                                                            someDefaultFormatSetForContainer;
                    }
                    else if (setting.Field.FieldTypes.Any(x => x.InternalName == "Number"))
                    {
                        someDefaultFormatSetForContainer = ProcessDisplayNumberFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                        someDefaultFormatSetForContainer = ProcessExportNumberFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                    }
                    else if (setting.Field.FieldTypes.Any(x => x.InternalName == "Percent"))
                    {
                        someDefaultFormatSetForContainer = ProcessDisplayPercentFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                        someDefaultFormatSetForContainer = ProcessExportPercentFormat(formats, setting) ||
                                                           someDefaultFormatSetForContainer;
                    }
                    else
                    {
                        // Custom fields are skipped silently. Other unhandled fields only warn
                        // when more than one format exists, because with a single candidate
                        // SetDefaultFormat has already chosen the only option.
                        if (setting.Field.InternalName == "Custom")
                            continue;
                        if (formats.Count > 1)
                            _log.WarnFormat("Kein Default Format für: {0} (InternalName of Field)", setting.Field.InternalName);
                    }
                }
                // One Update per container, no matter how many of its doctype settings changed.
                if (someDefaultFormatSetForContainer)
                {
                    completionFieldBehavior.Update(displaySettingContainer);
                    someDefaultFormatsSet = true;
                }
            }
            sw.Stop();
            _log.InfoFormat("SetDefaultFormats in {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
            return someDefaultFormatsSet;
        }

        /// <summary>
        /// Replaces a display or export format that is null or whose Id is not among the candidates
        /// with the first candidate, and leaves valid ones alone. Example: DisplayFormat Id 7 with
        /// candidate Ids {3, 5} becomes Id 3 and the method returns true; Ids {7, 5} leave it
        /// unchanged. Requires a non-empty list.
        /// </summary>
        private static bool SetDefaultFormat(DoctypeDisplaySetting displaySettingContainer, IList<Format> formats)
        {
            bool res = false;
            if (displaySettingContainer.DisplayFormat == null)
            {
                displaySettingContainer.DisplayFormat = formats.First();
                res = true;
            }
            else if (!formats.Any(x => x.Id == displaySettingContainer.DisplayFormat.Id))
            {
                displaySettingContainer.DisplayFormat = formats.First();
                res = true;
            }
            if (displaySettingContainer.ExportFormat == null)
            {
                displaySettingContainer.ExportFormat = formats.First();
                res = true;
            }
            else if (!formats.Any(x => x.Id == displaySettingContainer.ExportFormat.Id))
            {
                displaySettingContainer.ExportFormat = formats.First();
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Chooses a display format whose date provider uses formatToSearch, through three passes:
        /// a full provider comparison, then the pattern string alone, then the format flagged as
        /// default. It returns false without changing anything when the current display format is
        /// not a date format.
        /// </summary>
        private static bool ProcessDisplayDateFormat(IList<Format> formats, DoctypeDisplaySetting displaySettingContainer,
            string formatToSearch)
        {
            var res = false;
            // The clone acts as a probe: its provider gets the wanted pattern and is then compared
            // with each candidate, so a candidate matches when it equals the current format apart
            // from the pattern.
            var format = (Format) displaySettingContainer.DisplayFormat.Clone();
            var dateTimeFormatProvider = format.FormatProvider as DateTimeFormatProvider;
            if (dateTimeFormatProvider != null)
            {
                // An empty or whitespace pattern falls back to dd.MM.yyyy.
                if (string.IsNullOrWhiteSpace(formatToSearch))
                    formatToSearch = "dd.MM.yyyy";
                dateTimeFormatProvider.FormatString = formatToSearch;
                // CompareTo returns a bool here and is used as an equality test; FirstOrDefault
                // below takes the first candidate in list order.
                var matchFormats =
                    formats.Where(
                        x => x.FormatProvider.CompareTo(dateTimeFormatProvider));
                
                var result = matchFormats.FirstOrDefault();
                if (result == null)
                {
                    // If no provider compares equal, a second pass matches on the format string
                    // alone. Formats whose provider is not a DateTimeFormatProvider are skipped in
                    // this pass.
                    result = formats.FirstOrDefault(x => (x.FormatProvider as DateTimeFormatProvider)?.FormatString == formatToSearch);
                    if (result == null)
                    {
                        // Last fallback: the first candidate whose provider is flagged as default.
                        result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                    }
                }                    

                if (result != null)
                {
                    // Compared by Id, so a matching format that is already assigned counts as
                    // unchanged and the method returns false; running the method again on the same
                    // data therefore changes nothing.
                    if (displaySettingContainer.DisplayFormat.Id != result.Id)
                    {
                        _log.Info($"Changed DisplayFormat for {displaySettingContainer} from {displaySettingContainer.DisplayFormat} to {result}");
                        displaySettingContainer.DisplayFormat = result;
                        res = true;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Works like ProcessDisplayDateFormat on ExportFormat, but without the pass on the pattern
        /// string alone: if no provider compares equal, it falls straight back to the
        /// default-flagged candidate.
        /// </summary>
        private static bool ProcessExportDateFormat(IList<Format> formats,
            DoctypeDisplaySetting displaySettingContainer,
            string formatToSearch)
        {
            var res = false;
            var format = (Format) displaySettingContainer.ExportFormat.Clone();
            var dateTimeFormatProvider = format.FormatProvider as DateTimeFormatProvider;
            if (dateTimeFormatProvider != null)
            {
                if (string.IsNullOrWhiteSpace(formatToSearch))
                    formatToSearch = "dd.MM.yyyy";
                dateTimeFormatProvider.FormatString = formatToSearch;
                var matchFormats =
                    formats.Where(x => x.FormatProvider.CompareTo(dateTimeFormatProvider));
                
                var result = matchFormats.FirstOrDefault();
                if (result == null)
                {
                    result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                }

                if (result != null)
                {
                    if (displaySettingContainer.ExportFormat.Id != result.Id)
                    {
                        _log.Info($"Changed ExportFormat for {displaySettingContainer} from {displaySettingContainer.ExportFormat} to {result}");
                        displaySettingContainer.ExportFormat = result;
                        res = true;
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// Uses the current display format with its currency symbol cleared as the probe, so the
        /// first choice is the same amount layout without a symbol. It then falls back to the
        /// default-flagged candidate, and finally to one with no symbol, 2 decimals, thousands
        /// grouping and "-" as the negative sign. Each return is true only if the Id changed.
        /// </summary>
        private static bool ProcessDisplayAmountFormat(IList<Format> formats,
            DoctypeDisplaySetting displaySettingContainer)
        {
            var res = false;
            var format = (Format) displaySettingContainer.DisplayFormat.Clone();
            var amountFormatProvider = format.FormatProvider as AmountFormatProvider;
            if (amountFormatProvider != null)
            {
                amountFormatProvider.CurrencySymbol = "";
                var matchFormats = formats.Where(x => x.FormatProvider.CompareTo(amountFormatProvider));
                var result = matchFormats.FirstOrDefault();
                if (result == null)
                {
                    result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                }
                if (result == null)
                {
                    // The explicit casts assume that every candidate carries an
                    // AmountFormatProvider.
                    result =
                        formats.FirstOrDefault(
                            x =>
                                ((AmountFormatProvider) x.FormatProvider).CurrencySymbol == "" &&
                                ((AmountFormatProvider) x.FormatProvider).DecimalDigits == 2 &&
                                ((AmountFormatProvider) x.FormatProvider).HasThousands &&
                                ((AmountFormatProvider) x.FormatProvider).NegativeSign == "-");
                }

                if (result != null)
                {
                    if (displaySettingContainer.DisplayFormat.Id != result.Id)
                    {
                        _log.Info(
                            $"Changed DisplayFormat for {displaySettingContainer} from {displaySettingContainer.DisplayFormat} to {result}");
                        displaySettingContainer.DisplayFormat = result;
                        res = true;
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// Same passes as the display variant, except that the last fallback asks for no thousands
        /// grouping, so that exported amounts carry no group separators.
        /// </summary>
        private static bool ProcessExportAmountFormat(IList<Format> formats,
            DoctypeDisplaySetting displaySettingContainer)
        {
            var res = false;
            var format = (Format) displaySettingContainer.ExportFormat.Clone();
            var amountFormatProvider = format.FormatProvider as AmountFormatProvider;
            if (amountFormatProvider != null)
            {
                amountFormatProvider.CurrencySymbol = "";
                var matchFormats = formats.Where(x => x.FormatProvider.CompareTo(amountFormatProvider));
                
                var result = matchFormats.FirstOrDefault();
                if (result == null)
                {
                    result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                }
                if (result == null)
                {
                    result =
                        formats.FirstOrDefault(
                            x =>
                                ((AmountFormatProvider) x.FormatProvider).CurrencySymbol == "" &&
                                ((AmountFormatProvider) x.FormatProvider).DecimalDigits == 2 &&
                                ((AmountFormatProvider) x.FormatProvider).HasThousands == false &&
                                ((AmountFormatProvider) x.FormatProvider).NegativeSign == "-");
                }

                if (result != null)
                {
                    if (displaySettingContainer.ExportFormat.Id != result.Id)
                    {
                        _log.Info(
                            $"Changed ExportFormat for {displaySettingContainer} from {displaySettingContainer.ExportFormat} to {result}");
                        displaySettingContainer.ExportFormat = result;
                        res = true;
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// The cloned provider is used only for the type check; the wanted format is fixed at 2
        /// decimals with thousands grouping, else the default-flagged candidate. It logs a warning
        /// when no candidate fits or when the current provider is not an amount provider, and
        /// returns false in both cases.
        /// </summary>
        private static bool ProcessDisplayNumberFormat(IList<Format> formats,
            DoctypeDisplaySetting displaySettingContainer)
        {
            var res = false;
            var format = (Format) displaySettingContainer.DisplayFormat.Clone();
            var amountFormatProvider = format.FormatProvider as AmountFormatProvider;
            
            if (amountFormatProvider != null)
            {

                // Candidates are cast to AmountFormatProvider, so all of them are expected to be
                // amount providers; the first one in list order with 2 decimals and grouping wins.
                var result =
                    formats.FirstOrDefault(
                        x =>
                            ((AmountFormatProvider)x.FormatProvider).DecimalDigits == 2 &&
                            ((AmountFormatProvider)x.FormatProvider).HasThousands);

                if (result == null)
                {
                    result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                }

                if (result != null)
                {
                    if (displaySettingContainer.DisplayFormat.Id != result.Id)
                    {
                        displaySettingContainer.DisplayFormat = result;
                        res = true;
                    }
                }
                else
                {
                    _log.WarnFormat("Kein passendes Format für {0} gefunden!", displaySettingContainer.DisplayName);
                }
            }
            else
            {
                _log.WarnFormat("FormatProvider für {0} ist falsch!", displaySettingContainer.DisplayName);
            }
            return res;
        }

        /// <summary>
        /// Looks for 2 decimals without thousands grouping, else the default-flagged candidate.
        /// Unlike the display variant, a current provider that is not an amount provider returns
        /// false without a warning.
        /// </summary>
        private static bool ProcessExportNumberFormat(IList<Format> formats,
            DoctypeDisplaySetting displaySettingContainer)
        {
            var res = false;
            var format = (Format)displaySettingContainer.ExportFormat.Clone();
            var amountFormatProvider = format.FormatProvider as AmountFormatProvider;
            
            if (amountFormatProvider != null)
            {

                var result =
                    formats.FirstOrDefault(
                        x =>
                            ((AmountFormatProvider)x.FormatProvider).DecimalDigits == 2 &&
                            ((AmountFormatProvider)x.FormatProvider).HasThousands == false);

                if (result == null)
                {
                    result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                }

                if (result != null)
                {
                    if (displaySettingContainer.ExportFormat.Id != result.Id)
                    {
                        displaySettingContainer.ExportFormat = result;
                        res = true;
                    }
                }
                else
                {
                    _log.WarnFormat("Kein passendes Format für {0} gefunden!", displaySettingContainer.DisplayName);
                }
            }
            return res;
        }




        /// <summary>
        /// Percent display uses the same criteria as the number export, 2 decimals without
        /// grouping, so displayed percentages show no group separators.
        /// </summary>
        private static bool ProcessDisplayPercentFormat(IList<Format> formats,
            DoctypeDisplaySetting displaySettingContainer)
        {
            var res = false;
            var format = (Format)displaySettingContainer.DisplayFormat.Clone();
            var amountFormatProvider = format.FormatProvider as AmountFormatProvider;

            if (amountFormatProvider != null)
            {

                // Example: candidates with (2 decimals, grouped) and then (2 decimals, ungrouped)
                // give the second one; if neither has 2 decimals, the default-flagged candidate is
                // used.
                var result =
                    formats.FirstOrDefault(
                        x =>
                            ((AmountFormatProvider)x.FormatProvider).DecimalDigits == 2 &&
                            ((AmountFormatProvider)x.FormatProvider).HasThousands == false);

                if (result == null)
                {
                    result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                }

                if (result != null)
                {
                    if (displaySettingContainer.DisplayFormat.Id != result.Id)
                    {
                        displaySettingContainer.DisplayFormat = result;
                        res = true;
                    }
                }
                else
                {
                    _log.WarnFormat("Kein passendes Format für {0} gefunden!", displaySettingContainer.DisplayName);
                }
            }
            else
            {
                _log.WarnFormat("FormatProvider für {0} ist falsch!", displaySettingContainer.DisplayName);
            }
            return res;
        }

        /// <summary>
        /// Same criteria and warnings as ProcessDisplayPercentFormat, applied to ExportFormat.
        /// </summary>
        private static bool ProcessExportPercentFormat(IList<Format> formats,
            DoctypeDisplaySetting displaySettingContainer)
        {
            var res = false;
            var format = (Format)displaySettingContainer.ExportFormat.Clone();
            var amountFormatProvider = format.FormatProvider as AmountFormatProvider;

            if (amountFormatProvider != null)
            {

                var result =
                    formats.FirstOrDefault(
                        x =>
                            ((AmountFormatProvider)x.FormatProvider).DecimalDigits == 2 &&
                            ((AmountFormatProvider)x.FormatProvider).HasThousands == false);

                if (result == null)
                {
                    result = formats.FirstOrDefault(x => x.FormatProvider.IsDefault);
                }

                if (result != null)
                {
                    // Assigned only when the Id differs, so an already matching export format
                    // leaves the return value false and the container is not updated on its
                    // account.
                    if (displaySettingContainer.ExportFormat.Id != result.Id)
                    {
                        displaySettingContainer.ExportFormat = result;
                        res = true;
                    }
                }
                else
                {
                    _log.WarnFormat("Kein passendes Format für {0} gefunden!", displaySettingContainer.DisplayName);
                }
            }
            else
            {
                _log.WarnFormat("FormatProvider für {0} ist falsch!", displaySettingContainer.DisplayName);
            }
            return res;
        }
    }
}
