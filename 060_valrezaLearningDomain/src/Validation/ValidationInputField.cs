/*
 * Holds one named input value of type T together with a separately calculated value, a validity
 * state and change flags. Callers pass raw objects to SetValue and SetCalculatedValue, which run
 * Parse to coerce them into T before the typed setters store them. Those setters raise
 * ValueChanged only while the field is initialized, so the constructor and
 * BeginInitialisation/EndInitialisation can load values without marking them changed. Validity is
 * set through a guarded setter that refuses certain downgrades, and assigning a recognition Source
 * can copy that source's safe validity. On developer machines several setters also write console
 * and log diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.Validation
{
    /// <summary>
    /// T should be one of the types Parse converts (decimal?, string, DateTime, DateTime?, bool?,
    /// int?, IValueRow) or receive values of exactly type T; any other input type makes Parse
    /// return null, so the field falls back to default(T).
    /// </summary>
    public class ValidationInputField<T> : IEquatable<ValidationInputField<T>>, IInputFieldBaseInformation, ISimpleValidationInputField
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (ValidationInputField<T>));
        /// <summary>
        /// Template for ResetValidity (Wrong, source Calculation). Each reset stores a Clone of it
        /// rather than the static instance itself.
        /// </summary>
        private static readonly ValidityContainer defaultValidityContainer = new ValidityContainer(ValidityState.Wrong,
                                                                                                   ValiditySource.Calculation,
                                                                                                   MatchingValidity.Unknown,
                                                                                                   null);
        /// <summary>
        /// A single static instance per closed T shared by every caller, so setting properties on
        /// it changes it for all users.
        /// </summary>
        public static readonly ValidationInputField<T> Empty = new ValidationInputField<T>("Empty", default(T), false, RecognitionSource.Empty, null)
                                                                         {
                                                                             Validity = defaultValidityContainer.Clone() as ValidityContainer,
                                                                             CalculatedValidatedState = defaultValidityContainer.Clone() as ValidityContainer,
                                                                             CalculatedValue = default(T),
                                                                             Value = default(T)
                                                                         };

        private T _value;
        private T _calculatedValue;
        private ValidityContainer _validity;
        private ValidityContainer _calculatedValidatedState;
        private RecognitionSource _recognitionSource;
        /// <summary>
        /// Gates only ValueChanged: while false, the Value and CalculatedValue setters store
        /// silently. StateChanged is not gated.
        /// </summary>
        private bool _isInitialized = false;
        private readonly Type _valueType;
        private RecognitionResult _source;
        private string _displayName;

        #region CTOR

        public ValidationInputField(string name, object value = null, bool isUserInput = false, RecognitionSource recognitionSource = RecognitionSource.Unknown,
                    RecognitionResult recognitionResult = null)
        {
            // Assigned before SetValue because the Value setter's developer-machine logging reads
            // the recognition source.
            _recognitionSource = recognitionSource;

            // Turns change tracking off so the SetValue call below does not raise ValueChanged.
            _isInitialized = false;
            Name = name;
            IsUserInput = isUserInput;
            SetValue(value);
            _calculatedValue = default(T);
            _validity = new ValidityContainer();
            _calculatedValidatedState = new ValidityContainer();
            ValueChanged = false;
            StateChanged = false;
            _isInitialized = true;
            _valueType = typeof(T);
            // Set last, after _validity exists, because the Source setter reads Validity and may
            // replace the fresh container with the recognition result's safe validity.
            Source = recognitionResult;
        }

        public bool IsInitialized
        {
            get
            {
                return _isInitialized;
            }
        }

        /// <summary>
        /// Suspends ValueChanged tracking until EndInitialisation. Validity and
        /// CalculatedValidatedState still raise StateChanged in between.
        /// </summary>
        public void BeginInitialisation()
        {
            _isInitialized = false;
        }

        public void EndInitialisation()
        {
            _isInitialized = true;
        }

        /// <summary>
        /// Only this method clears both flags after construction. Clear sets both to true, and the
        /// setters only ever raise them.
        /// </summary>
        public void ResetChangedProperties()
        {
            ValueChanged = false;
            StateChanged = false;
        }
        #endregion
        
        #region Properties

        public Type ValueType
        {
            get
            {
                return _valueType;
            }
        }

        public RecognitionSource RecognitionSource
        {
            get
            {
                return _recognitionSource;
            }
            set
            {
                // Only stores the source. It later affects HasTrainedValue and the
                // developer-machine empty-value logging in the Value setter, not validity or the
                // change flags.
                _recognitionSource = value;

                if (RecognitionSourceExtension.IsLearning(_recognitionSource) && IsEmpty)
                {
                }
            }
        }

        public string Name { get; private set; }

        public string DisplayName
        {
            get
            {
                // A null, empty or whitespace display name falls back to Name, so assigning " "
                // reads back as Name.
                if (String.IsNullOrWhiteSpace(_displayName))
                    return Name;
                return _displayName;
            }
            set { _displayName = value; }
        }
        /// <summary>
        /// Is used to determine whether mandatory validation failed for boolean fields
        /// which cannot have a third value. False is used for fields where validation 
        /// was not yet performed.
        /// </summary>
        public bool MandatoryValidationFailed { get; set; }
        public bool IsDisplayField { get; set; }
        public List<string> Alternatives { get; set; }
        public RecognitionResult RecognitionResult
        {
            // Alias of Source, so it goes through the same validity-adopting setter.
            get => Source;
            set => Source = value;
        }

        public RecognitionResult Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                // A null result, or one without validity, is stored without touching Validity.
                if (_source != null && _source.Validity != null)
                {
                    if (_source.Validity.IsSafe())
                    {
                        // Recognition validity is adopted only when the current validity did not
                        // come from validation, calculation or the user, so it never overrides
                        // those. The assignment still passes the Validity setter's own guards.
                        if (Validity.Source != ValiditySource.ValidationValue && Validity.Source != ValiditySource.Calculation && Validity.Source != ValiditySource.User)
                        {
                            Validity = _source.Validity;
                        }
                    }
                }
            }
        }

        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Uses object.Equals, so assigning an equal value changes nothing and raises no
                // flag.
                if (!Equals(_value, value))
                {
                    // Called before _value is overwritten so the console line can show the old
                    // value next to the new one.
                    BreakForDebugging(value);
                    _value = value;
                    if (_isInitialized)
                    {
                        ValueChanged = true;
                    }
                    // Developer-only check: IsEmpty is read after the assignment, so it reports a
                    // learning-sourced field whose new value and calculated value are both empty.
                    // SenderNumber2 is exempt.
                    if (DebugTools.IsDeveloperPC())
                    {
                        if (RecognitionSourceExtension.IsLearning(_recognitionSource) && IsEmpty)
                        {
                            if (Name == "SenderNumber2")
                            {
                                // ignorieren, weil der Wert eigentlich Null sein kann.
                            }
                            else
                            {
                                _log.Error(String.Format("ValidationInputField: {0} from {1} is empty", Name, _recognitionSource));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless on a developer machine with a debugger attached and the field
        /// initialized. It then writes to the console only for the field names listed below; any
        /// other name produces no output.
        /// </summary>
        private void BreakForDebugging(T value)
        {
            if (DebugTools.IsDeveloperPC() && Debugger.IsAttached)
            {
                var stringValue = value.ToStringByDefaultFormat();
                if (_isInitialized)
                {
                    if ( Name == "NetTotal" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "Net" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "Net2" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "Net3" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "InvoiceValueOfGoods" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "Shipping" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "PackagingAndShipping" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "Packaging" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "DiscountTotal" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "AdditionalChargeTotal" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "VatTotal" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "VAT" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "VAT2" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "VAT3" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "UsedPartsTax" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "NoDecimalPlaceDiffValue" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "Gross" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "OrderCheckStatus" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TaxRate" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TaxRate1" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TaxRate2" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TaxRate3" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TaxRateKey" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "DebitAndCreditSign" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "Quantity" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "LineCategory" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "UnitPriceNetBeforeDiscount" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "UnitPrice" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TotalPriceNetBeforeDiscount" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TotalPrice" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TotalPriceGrossBeforeDiscount" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "TotalPriceGross" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "CurrencyUnit" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "ServiceDate" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "ServiceDateEnd" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "FactualCheckStatus" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "JobNumberCheckStatus" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "OrderCheckStatus" )
                    {
                        LogToConsole(stringValue);
                    }
                    else if ( Name == "DeliveryCheckStatus" )
                    {
                        LogToConsole(stringValue);
                    }
                }
            }
        }

        private void LogToConsole(string stringValue)
        {
            // Writes only in interactive sessions. An empty new text prints a "Clear" line,
            // otherwise a "Set" line with the old _value and the new text.
            if (Environment.UserInteractive)
            {
                if (stringValue != string.Empty)
                {
                    Console.WriteLine("Set {0} from {1} to {2}", Name, _value, stringValue);
                }
                else
                {
                    Console.WriteLine("Clear {0} {1}", Name, _value);
                }
            }
        }

        public T ValueOrCalculatedValue
        {
            // Returns _value unless it is null or equal to default(T), otherwise the calculated
            // value on the same test. For decimal? a stored 0 is not default (null), so it is
            // returned. For int a stored 0 falls through to the calculated value. A string "" is
            // returned, although ValueIsDefault counts "" as empty.
            get
            {
                T defaultValue = default(T);
                if (_value != null && !_value.Equals(defaultValue))
                    return _value;
                if (_calculatedValue != null && !_calculatedValue.Equals(defaultValue))
                    return _calculatedValue;
                return default(T);
            }
        }
        public T ValueOrCalculatedValueOrDefault
        {
            get
            {
                var defaultValue = default(T);
                if (_value != null && !_value.Equals(defaultValue))
                    return _value;
                if (_calculatedValue != null && !_calculatedValue.Equals(defaultValue))
                    return _calculatedValue;
                // When both values are empty, non-string, non-IValueRow types get whatever
                // TypeExtensions.GetDefaultNotNull supplies. Any exception from that is logged,
                // and default(T) is returned.
                try
                {
                    if (typeof(T) == typeof(IValueRow) || typeof(T) == typeof(string))
                    {
                        return default(T);
                    }
                    return TypeExtensions.GetDefaultNotNull<T>();
                }
                catch (Exception xe)
                {
                    _log.Error(xe);
                    return default(T);
                }
            }
        }
        public T ValueNotNullOrDefault
        {
            get
            {
                // Tests only for null, not for default, and never looks at the calculated value.
                // An int field holding 0 therefore returns 0 unchanged.
                var defaultValue = Value;
                if (defaultValue == null)
                {
                    try
                    {
                        if (typeof(T) == typeof(IValueRow) || typeof(T) == typeof(string))
                        {
                            defaultValue = default(T);
                        }
                        else
                        {
                            defaultValue = TypeExtensions.GetDefaultNotNull<T>();
                        }
                    }
                    catch (Exception xe)
                    {
                        _log.Error(xe);
                        defaultValue = default(T);
                    }
                }
                return defaultValue;
            }
        }
        public T CalculatedValue
        {
            get
            {
                return _calculatedValue;
            }
            set
            {
                // Same change tracking as Value, but without the empty-value logging.
                if (!Equals(_calculatedValue, value))
                {
                    if (DebugTools.IsDeveloperPC() && Debugger.IsAttached)
                    {
                        if (_isInitialized)
                        {
                            BreakForDebugging(value);
                        }
                    }
                    _calculatedValue = value;
                    if (_isInitialized)
                        ValueChanged = true;
                }
            }
        }

        object ISimpleValidationInputField.CalculatedValue
        {
            get
            {
                return CalculatedValue;
            }
            set
            {
                // The untyped interface setters go through Parse, unlike the typed properties, so
                // strings and other objects are converted first.
                SetCalculatedValue(value);
            }
        }
        object ISimpleValidationInputField.Value
        {
            get
            {
                return Value;
            }
            set
            {
                SetValue(value);
            }
        }
        object ISimpleValidationInputField.ValueOrCalculatedValue
        {
            get { return ValueOrCalculatedValue; }
        }
        public bool IsUserInput { get; set; }

        /// <summary>
        /// Filled only by the Validity setter on developer machines, with the stack at the time a
        /// safe or wrong validity was assigned.
        /// </summary>
        public string StackTraceSource { get; set; }

        public bool IsEmpty
        {
            get
            {
                // A field counts as empty only when both the value and the calculated value are
                // null or default.
                return ValueIsEmpty && CalculatedValueIsEmpty;
            }
        }
        public bool HasValue
        {
            get
            {
                return !IsEmpty;
            }
        }

        public bool HasTrainedValue
        {
            get
            {
                // True only for a non-empty field whose recognition source counts as training.
                return !IsEmpty && RecognitionSourceExtension.IsTraining(RecognitionSource) && !IsNullOrDefault;
            }
        }
        /// <summary>
        /// true, wenn der Wert [UND] der kalkulierte Wert Null oder Default ist
        /// </summary>
        public bool IsNullOrDefault
        {
            get
            {
                return (ValueIsNull || ValueIsDefault) && (CalculatedValueIsNull || CalculatedValueIsDefault);
            }
        }
        public bool CalculatedValueIsNull
        {
            get
            {
                return CalculatedValue == null;
            }
        }
        public bool ValueIsNull
        {
            get
            {
                return Value == null;
            }
        }
        public bool CalculatedValueIsEmpty
        {
            get
            {
                return CalculatedValueIsNull || CalculatedValueIsDefault;
            }
        }

        public bool CalculatedValueIsDefault
        {
            get
            {
                // Also treats "" as default. For string fields Parse turns null into "", and this
                // check still counts it as empty.
                return Equals(CalculatedValue, default(T)) || Equals(CalculatedValue, "");
            }
        }
        public bool ValueIsEmpty
        {
            get
            {
                return ValueIsNull || ValueIsDefault;
            }
        }

        public bool ValueIsDefault
        {
            get
            {
                return Equals(Value, default(T)) || Equals(Value, "");
            }
        }
        public ValidityContainer Validity
        {
            get
            {
                // Null is replaced lazily with the Wrong/Calculation default, for example after
                // ForceSetValidity(null) or Validity = null.
                if (_validity == null)
                    ResetValidity();
                return _validity;
            }
            set
            {
                // Guards apply only when both the old and new containers are non-null, so
                // assigning null always goes through. A SafeByCalculation or Wrong container is
                // ignored while the current one is wrong, which keeps the first wrong container
                // and its source.
                if (_validity != null && value != null)
                {
                    if (value == ValidityContainer.SafeByCalculation)
                    {
                        if (_validity.IsWrong())
                        {
                            return;
                        }
                    }
                    if (value.State == ValidityState.Wrong)
                    {
                        if (_validity.IsWrong())
                        {
                            return;
                        }
                    }
                    // After ResetValidity or Clear the source is Calculation, so any container
                    // whose source is ValidationValue is refused until something else replaces it.
                    if (value.Source == ValiditySource.ValidationValue)
                    {
                        if (_validity.Source == ValiditySource.Calculation)
                        {
                            return;
                        }
                    }
                }
                if (_validity != value)
                {
                    // Diagnostics only on developer machines under a debugger or unit test. They
                    // record the stack trace, echo the change to the console and warn when a safe
                    // validity becomes unsafe or any validity becomes wrong.
                    if (DebugTools.IsDeveloperPC() && (Debugger.IsAttached || ApplicationExecutableHelper.IsUnitTest))
                    {
                        if (value != null && (value.IsSafe() || value.IsWrong()) && (Debugger.IsAttached || ApplicationExecutableHelper.IsUnitTest))
                        {
                            StackTraceSource = DebugCTTools.GetStackTraceTree();
                        }
                        BreakForDebugging(ValueNotNullOrDefault);
                        if (value != null && !value.IsSafe() && (Name == "Net" || Name == "VAT"))
                        {
                            Console.WriteLine("Set {0} from {1} to {2}", Name, _validity, value);
                        }
                        if (value != null && value.IsSafe() && (Name == "Net" || Name == "VAT"))
                        {
                            Console.WriteLine("Set {0} from {1} to {2}", Name, _validity, value);
                        }
                        if (value != null && value.IsSafe())
                        {
                            Console.WriteLine("Set {0} from {1} to {2}", Name, _validity, value);
                        }
                        if (value != null && _validity != null && _validity.IsSafe() && !value.IsSafe())
                        {
                            _log.WarnFormat(String.Format("Achtung es wird {0} mit dem Wert '{1}' von SICHER auf FALSCH geändert!", Name, Value));
                        }
                        else if (value != null && value.IsWrong())
                        {
                            _log.WarnFormat(String.Format("Achtung es wird {0} mit dem Wert '{1}' von UNSICHER auf FALSCH geändert!", Name, Value));
                        }
                    }
                    _validity = value;
                    // Raised regardless of _isInitialized, unlike ValueChanged.
                    StateChanged = true;
                }
            }
        }

        public bool ValueChanged { get; set; }
        public bool StateChanged { get; set; }

        public ValidityContainer CalculatedValidatedState
        {
            get
            {
                return _calculatedValidatedState;
            }
            set
            {
                // No guards here: any different container is stored and raises StateChanged.
                if (_calculatedValidatedState != value)
                {
                    _calculatedValidatedState = value;
                    StateChanged = true;
                }
            }
        }

        public bool IsSafe
        {
            get
            {
                // Reads through the Validity getter, so a null validity is reset to the wrong
                // default first and reports whatever that default's IsSafe returns.
                return Validity.IsSafe();
            }
        }

        #endregion

        #region public methoden
        public void ResetValidity()
        {
            // Writes the field directly, bypassing the setter's guards, its diagnostics and
            // StateChanged.
            _validity = defaultValidityContainer.Clone() as ValidityContainer;
        }
        public void Clear()
        {
            // Validity is reset first; both flags are then forced to true even if nothing changed
            // or tracking is suspended.
            ResetValidity();
            Value = default(T);
            CalculatedValue = default(T);
            ValueChanged = true;
            StateChanged = true;
        }

        public void SetValue(object value)
        {
            // Example for T = int: input 5 matches int and passes through; input "5" matches no
            // Parse branch, gives null and stores 0.
            object parsed = Parse(value);
            if (parsed == null)
                Value = default(T);
            else
            {
                try
                {
                    Value = (T)parsed;
                }
                catch (Exception)
                {
                    _log.WarnFormat("Der Wert {0} kann nicht in den Typen {1} umgewandelt werden", value, typeof(T));
                    Value = default(T);
                }
            }
        }

        public void SetCalculatedValue(object value)
        {
            // Same conversion and fallback rules as SetValue, applied to the calculated value.
            value = Parse(value);
            if (value == null)
                CalculatedValue = default(T);
            else
            {
                try
                {
                    if (DebugTools.IsDeveloperPC())
                    {
                        if (typeof(T) != value.GetType())
                        {
                            //Use with caution, not everytime Value that do not match.
                        }
                    }
                    CalculatedValue = (T)value;
                }
                catch (Exception)
                {
                    _log.WarnFormat("Der Wert {0} kann nicht in den Typen {1} umgewandelt werden", value, typeof(T));
                    CalculatedValue = default(T);
                }
            }
        }

        public void SetCalculatedValueAndValidityIfEqual(object value)
        {
            // If the stored value equals the newly calculated one, the field is marked
            // SafeByCalculation through the guarded setter, which ignores it while the current
            // validity is wrong. Two null values also compare equal here.
            SetCalculatedValue(value);
            if (Equals(Value, CalculatedValue))
            {
                Validity = ValidityContainer.SafeByCalculation;
            }
        }

        private static object Parse(object value)
        {
            var type = typeof(T);
            // Input already of exactly type T is returned unchanged. A boxed decimal reports type
            // decimal, not decimal?, so for decimal? fields it still goes through
            // DecimalNullParser.
            if (value != null && type == value.GetType())
            {
                // nothing to do
            }
            else if (type == typeof(decimal?))
            {
                decimal? dValue = DecimalNullParser.Parse(value);
                if (DebugTools.IsDeveloperPC())
                {
                    // Developer-only warning when a parsed decimal lies strictly between 0 and 1
                    // or above 100000 and its text differs from the input's text.
                    if (dValue.HasValue && (decimal.Zero < dValue.Value && dValue.Value < decimal.One || dValue.Value > 100000))
                    {
                        if (_log.IsWarnEnabled)
                        {
                            if ((value?.ToString() ?? "") != ((dValue.Value.ToString()) ?? ""))
                            {
                                string msg = string.Format("Parsed {0} to {1}", value, dValue.Value);
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                                _log.WarnFormat(msg);
                            }
                        }
                    }
                }
                value = dValue;
            }
            else if (type == typeof(string))
            {
                var valueRow = value as IValueRow;
                // For string fields a value row contributes its Key, and null becomes String.Empty
                // rather than staying null.
                if (valueRow != null)
                {
                    value = valueRow.Key;
                }
                else if (value == null)
                {
                    value = String.Empty;
                }
                else
                {
                    value = value.ToString();
                }
            }
            else if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                if (value != null)
                {
                    // Lower-cased text is parsed with DateTime.TryParse under the current culture.
                    // Failure or null input yields default(T), which is null for DateTime? and
                    // DateTime.MinValue for DateTime.
                    string s = value.ToString().ToLower();
                    DateTime d;
                    if (DateTime.TryParse(s, out d))
                    {
                        value = d;
                    }
                    else
                    {
                        value = default(T);
                    }
                }
                else
                {
                    value = default(T);
                }
            }
            else if (type == typeof(bool?))
            {
                value = BoolNullParser.Parse(value);
            }
            else if (type == typeof(int?))
            {
                value = IntegerNullParser.Parse(value);
            }
            else if (type == typeof(IValueRow))
            {
                if (value != null && value is string) 
                {
                    var sValue = value as string;
                    // Blank text becomes null. Any other string, or a decimal below, is wrapped in
                    // a dummy value row and logged, and other objects pass through unchanged to
                    // the cast.
                    if (String.IsNullOrWhiteSpace(sValue))
                    {
                        value = null;
                    }
                    else
                    {
                        _log.WarnFormat("Der Wert {0} ist keine ValueRow", sValue);
                        ValueRow vr = ValueRow.CreateDummy(sValue);
                        value = vr;
                    }
                }
                if (value != null && value is decimal) 
                {
                    _log.WarnFormat("Der Wert {0} ist keine ValueRow", value.ToString());
                    ValueRow vr = ValueRow.CreateDummy(value.ToString());
                    value = vr;
                }
            }
            else
            {
                // Unsupported target types yield null, which the callers turn into default(T).
                return null;
            }
            return value;
        }
        #endregion
        
        #region IEquatable<ValidationInputField<T>> Members - CloneToNew, Equals, GetHashCode
        public ValidationInputField<T> DeepCopy()
        {
            // Validity, CalculatedValidatedState, Alternatives and Source are reference types
            // assigned directly, so the copy shares those instances with the original. Source is
            // assigned after _validity and StateChanged, so its setter may still replace the
            // copied validity and raise StateChanged.
            var retVal = new ValidationInputField<T>(Name, _value, IsUserInput, RecognitionSource, null)
                             {
                                 _value = _value,
                                 _calculatedValue = _calculatedValue,
                                 _recognitionSource = RecognitionSource,
                                 _validity = Validity,
                                 _calculatedValidatedState = CalculatedValidatedState,
                                 ValueChanged = ValueChanged,
                                 StateChanged = StateChanged,
                                 IsUserInput = IsUserInput,
                                 MandatoryValidationFailed = MandatoryValidationFailed,
                                 Name = Name,
                                 StackTraceSource = StackTraceSource,
                                 Alternatives = Alternatives,
                                 Source = Source,
                                 DisplayName = DisplayName
                             };
            return retVal;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ValidationInputField<T>);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses only Value and CalculatedValue, which Equals also compares, so equal fields
                // hash alike. Both terms are multiplied by 397 before the XOR, so swapping the two
                // values gives the same hash.
                return (EqualityComparer<T>.Default.GetHashCode(Value) * 397 ^ EqualityComparer<T>.Default.GetHashCode(CalculatedValue) * 397);
            }
        }
        #endregion

        #region IEquatable<ValidationInputField<T>> Members
        /// <summary>
        /// Compares Validity through its own Equals, then Value, then CalculatedValue. Name, flags
        /// and sources are ignored, so differently named fields with the same state are equal.
        /// </summary>
        public bool Equals(ValidationInputField<T> other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            if (!Equals(Validity, other.Validity))
                return false;
            if (!Equals(Value, other.Value))
                return false;
            if (!Equals(CalculatedValue, other.CalculatedValue))
                return false;

            return true;
        }
        #endregion


        #region Additional Methods

        public override string ToString()
        {
            if (IsEmpty)
            {
                // "LEER" marks an empty field in the output.
                return String.Format("{0} - LEER", Name);
            }
            else 
            {
                return String.Format("{0} - Value: {1}, CalculatedValue: {2}, ValidatedState: {3}", Name, _value, _calculatedValue, _validity);
            }
        }
        #endregion //Additional Methods

        public ValidationInputField<object> GetAsObjectField()
        {
            // The constructor's Parse returns null for a value not exactly of type object, so the
            // initializer assigns Value directly. The ValueChanged it raises is then overwritten
            // by the copied flag, and Source is set last, which may replace the copied validity.
            var ofield = new ValidationInputField<object>(Name, Value, IsUserInput, RecognitionSource, null)
            {
                Value = Value,
                CalculatedValue = CalculatedValue,
                _validity = Validity,
                ValueChanged = ValueChanged,
                StateChanged = StateChanged,
                MandatoryValidationFailed = MandatoryValidationFailed,
                Source = Source
            };

            DateTime? nv = ofield.Value as DateTime?;
            // Out-of-range dates are removed. DateTime.MinValue is cleared silently; any other
            // out-of-range date is cleared, marked changed and set WrongByCalculation through the
            // guarded setter.
            if (nv.HasValue && !DateTimeMinMaxHelper.IsDateTimeInValidRange(nv.Value))
            {
                if (nv == DateTime.MinValue )
                {
                    ofield.Value = null;
                    ofield.ValueChanged = false;
                }
                else
                {
                    ofield.Value = null;
                    ofield.ValueChanged = true;
                    ofield.Validity = ValidityContainer.WrongByCalculation;
                }
            }
            return ofield;
        }

        public void ForceSetValidity(ValidityContainer validityContainer)
        {
            // Bypasses every guard, the diagnostics and StateChanged. Null is accepted and is
            // replaced by the default on the next Validity read.
            _validity = validityContainer;
        }
    }
}
