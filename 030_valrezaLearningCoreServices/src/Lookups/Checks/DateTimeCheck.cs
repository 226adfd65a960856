/*
 * Applies the generic condition matching to the date values of one field. Init fills the
 * comparison delegates: the text tests compare the values' ToString text, equality uses
 * Array.BinarySearch over the sorted entries, and each of the four ordering types gets its own
 * operator. Convert turns condition text into a date through the field's value service, falls back
 * to a number of days added to today, and otherwise throws a translated FormatException. The
 * object-based Check and GetMatchedValueFromCondition parse incoming values into dates before
 * calling the base methods.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Translation;
using valreza.Translation.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.Extensions;
using Ninject;

namespace valreza.Learning.Core.Services.Lookups.Checks
{
    public class DateTimeCheck : CheckTypeAlgorithm<DateTime?>, ICheckTypeAlgorithmBase
    {
        private readonly Field _field;
        /// <summary>
        /// Resolved from the kernel when the instance is created, before either constructor body
        /// runs.
        /// </summary>
        private readonly IValueService _valService = IoC_Kernel.Kernel.Instance.Get<IValueService>();

        public DateTimeCheck(int fieldId, CheckType checkType)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // Loads the field by id; the other constructor takes the field directly.
            _field = fieldService.GetField(fieldId);

            Init(checkType);
        }

        public DateTimeCheck(Field field, CheckType checkType)
        {
            _field = field;
            Init(checkType);
        }

        private void Init(CheckType checkType)
        {
            CheckType = checkType;
            // Text tests use DateTime's default ToString, so their results depend on the current
            // culture's date format.
            Contains = (valFromImage, valFromLookup) => valFromImage.ToString().Contains(valFromLookup.ToString());
            ContainsNot = (valFromImage, valFromLookup) => !valFromImage.ToString().Contains(valFromLookup.ToString());
            StartsWith = (valFromImage, valFromLookup) => valFromImage.ToString().StartsWith(valFromLookup.ToString());
            EndsWith = (valFromImage, valFromLookup) => valFromImage.ToString().EndsWith(valFromLookup.ToString());
            // Binds to the generic Array.BinarySearch, which needs the entries sorted as Initialze
            // leaves them.
            SearchAndGetMatchingIndex = Array.BinarySearch;
            Convert = (dateTimeString, removeSpecialChars) =>
            {
                // The field's value service is tried first, and any DateTime it returns is used
                // unchanged.
                var internalValue = _valService.GetInternalValue(_field, dateTimeString, ClientId);
                if (internalValue != null && internalValue is DateTime)
                    return (DateTime)internalValue;

                if (!string.IsNullOrWhiteSpace(dateTimeString))
                {
                    // Example: if only 30 remains after removing non-number characters, the result
                    // is today at midnight plus 30 days.
                    dateTimeString = dateTimeString.RemoveNonNumberChars();
                    if (double.TryParse(dateTimeString, out double dateTimeRepresentationFromValue))
                    {
                        try
                        {
                            var era = DateTime.Today.AddDays(dateTimeRepresentationFromValue);
                            return era;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // Day counts outside the DateTime range fall through to the format error.
                        }
                    }
                }

                ITranslationService ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                // The message fills the translated template with the remaining text and the
                // field's display name.
                string error = string.Format(ts.Translate(TranslationKeys.CheckDateTime_FormatError), dateTimeString, _field.DisplayName);
                throw new FormatException(error);
            };

            switch (CheckType)
            {
                case CheckType.Greater:
                    // Lifted comparisons on DateTime? are false when either side is null, so null
                    // placeholder entries never pass.
                    LesserGreaterCheck = (valFromImage, valFromLookup) =>
                    {
                        return valFromImage > valFromLookup;
                    };
                    break;
                case CheckType.GreaterEqual:
                    LesserGreaterCheck = (valFromImage, valFromLookup) =>
                    {
                        return valFromImage >= valFromLookup;
                    };
                    break;
                case CheckType.Less:
                    LesserGreaterCheck = (valFromImage, valFromLookup) =>
                    {
                        return valFromImage < valFromLookup;
                    };
                    break;
                case CheckType.LessOrEqual:
                    LesserGreaterCheck = (valFromImage, valFromLookup) =>
                    {
                        return valFromImage <= valFromLookup;
                    };
                    break;
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(DateTimeCheck));

        public List<LookupConditionResult> Check(object value)
        {
            // Null and DateTime values go straight to the base check; a null input is what IsEmpty
            // conditions match.
            if (value == null || value is DateTime)
            {
                return base.Check((DateTime?)value);
            }

            // Any other value is parsed from its text with DateTime.TryParse, using the current
            // culture.
            if (DateTime.TryParse(value?.ToString() ?? "", out DateTime result))
            {
                value = result;
            }
            else
            {
                var valueAsString = value?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(valueAsString))
                {
                    // Blank text becomes DateTime.MinValue rather than null, so its text is not
                    // empty and IsEmpty conditions do not match it.
                    value = DateTime.MinValue;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(valueAsString))
                    {
                        _log.Error("Can not parse CheckCondition '" + valueAsString + "' as DateTime");
                    }
                    // Text that cannot be parsed yields no conditions instead of an exception.
                    return new List<LookupConditionResult>();
                }
            }

            return base.Check((DateTime?)value);
        }

        public List<string> GetMatchedValueFromCondition(object value)
        {
            // Unlike Check, blank text is not turned into DateTime.MinValue here; it yields an
            // empty list without logging.
            if (value != null && !(value is DateTime))
            {
                if (DateTime.TryParse(value?.ToString() ?? "", out DateTime result))
                {
                    value = result;
                }
                else
                {
                    var valueAsString = value?.ToString() ?? "";
                    if (!string.IsNullOrWhiteSpace(valueAsString))
                    {
                        _log.Error("Can not parse CheckCondition '" + valueAsString + "' as DateTime");
                    }
                    return new List<string>();
                }
            }

            return base.GetMatchedValueFromCondition((DateTime?)value);
        }
    }
}
