/*
 * Decides whether one recognition result counts as recognized in statistics. The result overload
 * applies text and field rules in a fixed order and then falls back to the source overload. That
 * overload accepts a fixed set of sources, plus Script unless free-form counting is switched off.
 * The free-form flag is held per instance, and the parameterless constructor copies its starting
 * value from a process-wide static default.
 */
using valreza.AF.Common.Logging;
using System;

namespace valreza.CaptureThis.Common.Recognition
{
    public class CountRecognizedValueForStatistic
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CountRecognizedValueForStatistic));

        /// <summary>
        /// Changing this static default affects only instances created afterwards, because the
        /// constructors copy it. Null behaves like true.
        /// </summary>
        public static bool? AllowFreeFormForStatisticDefault
        {
            get { return _allowFreeFormForStatisticDefault; }
            set { _allowFreeFormForStatisticDefault = value; }
        }

        private static bool? _allowFreeFormForStatisticDefault;

        public CountRecognizedValueForStatistic()
            : this(AllowFreeFormForStatisticDefault)
        {
        }
        private bool? _allowFreeFormForStatistic;

        public CountRecognizedValueForStatistic(bool? allowFreeFormForStatistic)
        {
            _allowFreeFormForStatistic = allowFreeFormForStatistic;
        }

        public bool? AllowFreeFormForStatistic
        {
            get { return _allowFreeFormForStatistic; }
            set { _allowFreeFormForStatistic = value; }
        }

        /// <summary>
        /// Order matters. Explicit text markers win over every other rule, so a database value with
        /// text "NOK" still gives false. RecognizedFromDatabase also returns true before the
        /// SupplierRefId rule is reached. Example: "BANKDATA_NOK" ends with "_NOK" and gives false,
        /// while "FORMALCHECK_OK" gives true.
        /// </summary>
        public bool RecognizedForStatistic(RecognitionResult recognitionResult)
        {
            if (recognitionResult == null)
                return false;

            if (string.IsNullOrWhiteSpace(recognitionResult.Text))
            {
                // Blank text counts as not recognized even when an internal value exists; that
                // mismatch is only logged as an error.
                if (recognitionResult.InternalValue != null && !string.IsNullOrWhiteSpace(recognitionResult.InternalValue?.ToString() ?? ""))
                {
                    _log.Error(string.Format("{0} has no Text but an InternalValue:{1}", recognitionResult, recognitionResult.InternalValue));
                }
                return false;
            }

            if (recognitionResult.Text == "NOK" || recognitionResult.Text.EndsWith("_NOK") || recognitionResult.Text == "false")
                return false;
            if (recognitionResult.Text == "OK" || recognitionResult.Text.EndsWith("_OK") || recognitionResult.Text == "true")
                return true;
            if (recognitionResult.RecognizedFromDatabase)
                return true;
            // An amount field from a script is rejected here only when its validity is
            // WrongByCalculation; any other validity goes on to the source check.
            if (recognitionResult.IsAmountField)
            {
                if (recognitionResult.RecognitionSource == RecognitionSource.Script)
                {
                    if (recognitionResult.Validity == ValidityContainer.WrongByCalculation)
                    {
                        return false;
                    }
                }
            }
            if (recognitionResult.RecognitionSource == RecognitionSource.Database && recognitionResult.FieldName == "SupplierRefId")
            {
                return false;
            }

            bool isRecognized = RecognizedForStatistic(recognitionResult.RecognitionSource);

            // Only negative outcomes are logged, and only at debug level.
            if (!isRecognized)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(string.Format("RecognizedForStatistic({0})={1}", recognitionResult, isRecognized));
                }
            }
            return isRecognized;
        }

        public bool RecognizedForStatistic(RecognitionSource recognitionSource)
        {
            switch (recognitionSource)
            {
                case RecognitionSource.SupplierLearning:
                case RecognitionSource.CloudLearning:
                case RecognitionSource.SafeImport:
                case RecognitionSource.Import:
                case RecognitionSource.Lookups:
                case RecognitionSource.SafeDatabase:
                case RecognitionSource.Database:
                case RecognitionSource.Validation:
                case RecognitionSource.XmlDefaultMapping:
                case RecognitionSource.XmlTraining:
                case RecognitionSource.Calculation:
                    return true;
            }

            // Script counts when the flag is null or true; only an explicit false excludes it.
            // Script with false, and any source not listed above, give false.
            if ((AllowFreeFormForStatistic == null || AllowFreeFormForStatistic == true) && recognitionSource == RecognitionSource.Script)
            {
                return true;
            }

            return false;
        }
    }
}
