/*
 * Runs numeric lookup checks for one field. It plugs decimal comparison, containment and
 * conversion delegates into the generic CheckTypeAlgorithm base, then turns incoming objects into
 * decimal? before passing them to the base check. Both constructors must end by calling Init,
 * which stores the check type and fills the delegates. Convert first resolves lookup text through
 * the value service for the field and client, and only then falls back to parsing the raw text.
 */
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Translation.Service;

namespace valreza.Learning.Core.Services.Lookups.Checks
{
    public class DecimalCheck : CheckTypeAlgorithm<decimal?>, ICheckTypeAlgorithmBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DecimalCheck));
        private readonly Field _field;
        /// <summary>
        /// Resolved from the kernel by the field initializer, so it already exists when either
        /// constructor body calls Init.
        /// </summary>
        private readonly IValueService _valService = Kernel.Instance.Get<IValueService>();

        public DecimalCheck(int fieldId, CheckType checkType)
        {
            // Looks up the field by id, because Convert needs it for the value service and for the
            // error message.
            var fieldService = Kernel.Instance.Get<IFieldService>();
            _field = fieldService.GetField(fieldId);
            Init(checkType);
        }

        public DecimalCheck(Field field, CheckType checkType)
        {
            _field = field;
            Init(checkType);
        }

        private void Init(CheckType checkType)
        {
            CheckType = checkType;
            // Containment tests compare the text forms of both values, so 12.5 contains 2.5
            // because the text "12.5" contains "2.5".
            Contains = ((valFromImage, b) => valFromImage.ToString().Contains(b.ToString()));
            ContainsNot = ((valFromImage, b) => !valFromImage.ToString().Contains(b.ToString()));
            StartsWith = ((valFromImage, b) => valFromImage.ToString().StartsWith(b.ToString()));
            EndsWith = ((valFromImage, b) => valFromImage.ToString().EndsWith(b.ToString()));
            // Array.BinarySearch expects the searched array to be sorted and returns a negative
            // number when the value is absent.
            SearchAndGetMatchingIndex = Array.BinarySearch;
            Convert = (text, x) =>
                            {
                                // Conversion order: the stored internal value is returned directly
                                // if it is a decimal. A value row contributes its Key. Anything
                                // else goes through DecimalConverter.
                                var internalText = _valService.GetInternalValue(_field, text, ClientId);
                                if (internalText != null)
                                {
                                    if (internalText is decimal) return (decimal)internalText;
                                    if (internalText is IValueRow) internalText = (internalText as IValueRow).Key;
                                    var result = DecimalConverter.ToDecimal(internalText, false);
                                    if (result != null) return result.Value;
                                }
                                // Reached when the value service gave nothing usable, so the raw
                                // text itself is parsed.
                                if (!string.IsNullOrWhiteSpace(text))
                                {
                                    var res = DecimalConverter.ToDecimal(text, false);
                                    if ((res != null))
                                        return res.Value;
                                }

                                // throw exception when try to convert wrong text
                                var strService = Kernel.Instance.Get<ITranslationService>();
                                // The check type is added to the translated template before
                                // formatting. The template then receives the text as {0} and the
                                // field display name as {1}.
                                var exceptionMsg = string.Format(strService.Translate(TranslationKeys.CheckDecimal_FormatError) + string.Format(" ({0})", checkType), text, _field.DisplayName);
                                throw new FormatException(exceptionMsg);
                            };

            // Only the four ordering check types get a comparison; for any other type this switch
            // assigns nothing.
            switch (CheckType)
            {
                case CheckType.Greater:
                    // The lifted comparison on nullable decimals is false whenever either side is
                    // null, so 5 > null is false.
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => valFromImage > valFromLookup && ((valFromImage != null) && (valFromLookup != null)));
                    break;
                case CheckType.GreaterEqual:
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => valFromImage >= valFromLookup && ((valFromImage != null) && (valFromLookup != null)));
                    break;
                case CheckType.Less:
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => valFromImage < valFromLookup && ((valFromImage != null) && (valFromLookup != null)));
                    break;
                case CheckType.LessOrEqual:
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => valFromImage <= valFromLookup && ((valFromImage != null) && (valFromLookup != null)));
                    break;
            }
        }

        public List<LookupConditionResult> Check(object value)
        {
            // Null and boxed decimals go straight to the base. Value rows and strings are parsed
            // with decimal.TryParse. Any parse failure or unsupported type is logged and yields an
            // empty result list instead of an exception.
            if (value != null && !(value is decimal))
            {
                if (value is IValueRow)
                {
                    var temp = (value as IValueRow).Key;
                    decimal res;
                    if (decimal.TryParse(temp, out res))
                    {
                        value = res;
                    }
                    else
                    {
                        _log.Error("Can not parse " + temp + " as Decimal");
                        return new List<LookupConditionResult>();
                    }
                }
                else if (value is string)
                {
                    // A blank string becomes null, so the base check receives no value rather than
                    // a parse error.
                    if (string.IsNullOrWhiteSpace(value?.ToString() ?? ""))
                    {
                        value = null;
                    }
                    else
                    {
                        decimal res;
                        if (decimal.TryParse(value?.ToString() ?? "", out res))
                        {
                            value = res;
                        }
                        else
                        {
                            _log.Error($"Can not parse {value} as Decimal");
                            return new List<LookupConditionResult>();
                        }
                    }
                }
                else
                {
                    // Any type other than decimal, string or value row is rejected here, even
                    // numeric types such as int.
                    _log.Error($"Can not parse {value} with {value.GetType()} as Decimal");
                    return new List<LookupConditionResult>();
                }
            }
            return base.Check(value as decimal?);
        }

        public List<string> GetMatchedValueFromCondition(object value)
        {
            // Unlike Check, only a boxed decimal is accepted here; strings and value rows give an
            // empty list.
            if (!(value is decimal)) return new List<string>();
            return base.GetMatchedValueFromCondition((decimal)value);
        }
    }
}
