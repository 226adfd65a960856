/*
 * Holds one named input value of type T for validation, together with a separately calculated
 * value, a validity container and change flags. Untyped input goes through SetValue or
 * SetCalculatedValue, which convert it with Parse and fall back to default(T) when the cast fails.
 * The Value and CalculatedValue setters raise ValueChanged, and the Validity and
 * CalculatedValidatedState setters raise StateChanged, so callers can see what changed since they
 * last cleared the flags. Validity changes are filtered by priority rules, so a manual or wrong
 * state is not silently overwritten. DeepCopy and GetAsObjectField copy the state across, and the
 * object copy also clears DateTime values outside the valid range.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Validation.IRepositories;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace valreza.Validation.Core.Input
{
	public class ValidationInputField<T> : IEquatable<ValidationInputField<T>>, IInputFieldBaseInformation, ISimpleValidationInputField
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof (ValidationInputField<T>));

		/// <summary>
		/// Template for ResetValidity; it is always cloned so that no field holds this shared
		/// static instance directly.
		/// </summary>
		private static readonly ValidityContainer defaultValidityContainer = new ValidityContainer(ValidityState.Unknown, ValiditySource.UserUpdate, MatchingValidity.None, null);

		/// <summary>
		/// _isInitialized stays false while SetValue runs, so the initial value does not raise
		/// ValueChanged; both flags are reset to false before it turns true. Source is assigned
		/// last because its setter reads Validity, which must already exist.
		/// </summary>
		public ValidationInputField(string name, object value=null, bool isUserInput = false, RecognitionSource recognitionSource = RecognitionSource.Unknown,	RecognitionResult recognitionResult = null)
        {
            this._recognitionSource = recognitionSource;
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
		    Source = recognitionResult;
		}

        public bool IsInitialized
		{
			get
			{
				return _isInitialized;
			}
		}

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
                _recognitionSource = value;
            }
        }



		public string Name { get; private set;}

        private string _displayName;

		/// <summary>
		/// Falls back to Name when no display name is set or it is only whitespace.
		/// </summary>
		public string DisplayName
		{
			get
			{
			    if (string.IsNullOrWhiteSpace(_displayName)) return Name;
				return _displayName;
			}
		    set => _displayName = value;
		}

        public bool MandatoryValidationFailed { get; set;}

        public bool IsDisplayField
        {
            get;
            set;
        }

        public List<string> Alternatives { get; set; }

	    private RecognitionResult _source;

	    /// <summary>
	    /// A recognition result whose validity is safe replaces the current validity, unless that
	    /// validity came from the database, a user update or the Empty source, which keep priority.
	    /// The assignment goes through the Validity setter, so its rules also apply.
	    /// </summary>
	    public RecognitionResult Source
	    {
	        get
	        {
	            return _source;
	        }
	        set
	        {
	            _source = value;
	            if (_source != null && _source.Validity != null)
	            {
	                if (_source.Validity.IsSafe())
	                {
                        if (Validity.Source != ValiditySource.DataBase && Validity.Source != ValiditySource.UserUpdate && Validity.Source != ValiditySource.Empty)
	                    {
	                        Validity = _source.Validity;
	                    }
	                }
	            }
	        }
	    }

	    private T _value;

		public T Value
		{
			get
			{
				return _value;
			}
			// The change check uses object.Equals, so assigning an equal value leaves ValueChanged
			// untouched. The named-field console trace runs only on a developer machine with a
			// debugger attached and never affects the stored value.
			set
			{
				if (!Equals(_value, value))
				{
					if (DebugTools.IsDeveloperPC() && Debugger.IsAttached)
				    {
				        var stringValue = value?.ToString() ?? "";
				        if (_isInitialized)
				        {
                            if (Name == "NetTotal")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "Net1" || Name == "Net")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "Vat1" || Name == "VAT")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "Net2")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "Vat2" || Name == "VAT2")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "GrossTotal")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "OrderCheckStatus")
						    {
						        LogToConsole(stringValue);
                            }
                            else if (Name == "TaxRate")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "TaxRate1")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "TaxRate2")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "TaxRate3")
                            {
                                LogToConsole(stringValue);
                            }
                            else if (Name == "TaxRateKey")
                            {
                                LogToConsole(stringValue);
                            }
                        }
                    }
                    _value = value;
				    if (_isInitialized) ValueChanged = true;
				}
			}
		}

	    /// <summary>
	    /// Prints a set or clear line depending on whether the new text is empty; _value still
	    /// holds the old value at this point because the setter assigns afterwards.
	    /// </summary>
	    private void LogToConsole(string stringValue)
	    {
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

	    /// <summary>
	    /// Prefers Value and uses CalculatedValue only when Value is null or default. Example for
	    /// decimal?: Value null and CalculatedValue 19 give 19, while Value 0 is returned as 0,
	    /// because default(decimal?) is null and not 0.
	    /// </summary>
	    public T ValueOrCalculatedValue
		{
			get
			{
				var defaultValue = default(T);
			    if (_value != null && !_value.Equals(defaultValue))
					return _value;
				if (_calculatedValue != null && !_calculatedValue.Equals(defaultValue))
					return _calculatedValue;
				return default(T);
			}
		}

		public T ValueNotNullOrDefault
		{
			get
			{
				T value = Value;
				if (value == null)
				{
					value = TypeExtensions.GetDefaultNotNull<T>();
				}
				return value;
			}
		}

		public T CalculatedValue
		{
			get
			{
				return _calculatedValue;
			}
			// Same change-detection rule as Value; the console trace covers fewer names and does
			// not check for a developer machine.
			set
			{
				if (!Equals(_calculatedValue, value))
				{
					if (Debugger.IsAttached)
					{
						if (Name == "Net")
						{
							if (Environment.UserInteractive) Console.WriteLine("Set {0} from {1} to {2}", Name, _calculatedValue, value);
						}
						else if (Name == "Net2")
						{
							if (Environment.UserInteractive) Console.WriteLine("Set {0} from {1} to {2}", Name, _calculatedValue, value);
						}
					}
					_calculatedValue = value;
					if (_isInitialized) ValueChanged = true;
				}
			}
		}

		/// <summary>
		/// The untyped interface setters go through SetCalculatedValue and SetValue, so object
		/// input gets the same parsing and cast fallback as typed callers.
		/// </summary>
		object ISimpleValidationInputField.CalculatedValue
		{
			get
			{
				return CalculatedValue;
			}
			set
			{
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

		public bool IsUserInput { get; set; }

		public string StackTraceSource { get; set; }

		public bool IsEmpty
		{
			get
			{
				// A field counts as empty only when both the entered and the calculated value are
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
				// The extra comparison with "" makes an empty string count as default when T is
				// string, because default(string) is null.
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

		private ValidityContainer _validity;

		public ValidityContainer Validity
		{
			get
			{
				// Restores the default container when _validity is null, for example after
				// ForceSetValidity(null).
				if (_validity == null) ResetValidity();
				return _validity;
			}
			set
			{
				// Three guards keep the current state: a safe-by-calculation or unknown state
				// cannot replace a wrong one, and a database value cannot override a user update.
				// A null value skips these guards.
				if (_validity != null && value != null)
				{
					if (value == ValidityContainer.SafeByCalculation &&  _validity.IsWrong()) return;
					if (value.State == ValidityState.Unknown && _validity.IsWrong()) return;
					if (value.Source == ValiditySource.DataBase && _validity.Source == ValiditySource.UserUpdate) return;
				}
				// StateChanged is raised only when the new container differs from the current one
				// under the != operator.
				if (_validity != value)
				{
					if (DebugTools.IsDeveloperPC() && Debugger.IsAttached)
					{
						if (_validity.IsSafe()  && !value.IsSafe())
						{
							_log.WarnFormat(string.Format("Achtung es wird {0} mit dem Wert '{1}' von SICHER auf FALSCH geändert!", Name, Value));
						}
						else if (value.IsWrong())
						{
							_log.WarnFormat(string.Format("Achtung es wird {0} mit dem Wert '{1}' von UNSICHER auf FALSCH geändert!", Name, Value));
						}
					}
					_validity = value;
					StateChanged = true;
				}
			}
		}

		public bool ValueChanged { get; internal set; }

		public bool StateChanged { get; internal set; }

		private ValidityContainer _calculatedValidatedState;

		public ValidityContainer CalculatedValidatedState
		{
			get
			{
				return _calculatedValidatedState;
			}
			internal set
			{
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
				return Validity.IsSafe();
			}
		}

		public void ResetValidity()
		{
			// Cloning keeps later changes to this field's container from reaching the shared
			// default.
			_validity = defaultValidityContainer.Clone() as ValidityContainer;
		}

		/// <summary>
		/// The flags are set explicitly because the setters raise ValueChanged only on an actual
		/// change, and ResetValidity bypasses the Validity setter, so StateChanged would otherwise
		/// stay unset.
		/// </summary>
		public void Clear()
		{
			ResetValidity();
			Value = default(T);
			CalculatedValue = default(T);
			ValueChanged = true;
			StateChanged = true;
		}

		public void SetValue(object value)
		{
			value = Parse(value);

			try
			{
				// An InvalidCastException, or a null unboxed into a non-nullable value type, falls
				// into the catch block and stores default(T).
				Value = (T)value;
			}
			catch (Exception)
			{
				_log.WarnFormat("Der Wert {0} kann nicht umgewandelt werden", value);
				Value = default(T);
			}
		}

		public void SetCalculatedValue(object value)
		{
			value = Parse(value);
			try
			{
				CalculatedValue = (T)value;
			}
			catch (Exception)
			{
				_log.WarnFormat("Der Wert {0} kann nicht umgewandelt werden", value);
				CalculatedValue = default(T);
			}
		}

		/// <summary>
		/// Converts input into the shape T expects. Types without a branch are returned unchanged
		/// and rely on the cast in the caller. A value that is already of type T is passed through
		/// as it is.
		/// </summary>
		private static object Parse(object value)
		{
			if (value != null && typeof(T) == value.GetType())
			{
                // value is already as requested                   
			}
			else if (typeof(T) == typeof(decimal?))
			{
				decimal? parsedValue = DecimalNullParser.Parse(value);
			    if (DebugTools.IsDeveloperPC())
			    {
			        // On developer machines this flags parsed results between 0 and 1 or above
			        // 100000 whose text differs from the input, which points to a suspicious
			        // conversion.
			        if (parsedValue.HasValue && (0 < parsedValue.Value && parsedValue.Value < 1 || parsedValue.Value > 100000))
			        {
			            if (_log.IsWarnEnabled)
			            {
			                var val = value?.ToString() ?? "";
			                if (val != (parsedValue.Value.ToString() ?? ""))
			                {
			                    var warnText = String.Format("Parsed {0} to {1}", value, parsedValue.Value);
			                    warnText.BreakIfDebuggerIsAttachedOnlyOnce();
			                    _log.WarnFormat(warnText);
			                }
			            }
			        }
			    }


			    value = parsedValue;
			}
			else if (typeof(T) == typeof(string))
			{
                // Value rows are reduced to their Key, and null becomes an empty string, so a
                // string field never receives null through SetValue.
                var valueRow = value as IValueRow;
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
			else if (typeof(T) == typeof(DateTime))
			{
				// value may be a string, or DateTime, so get into lower case for uniform parsing
				if (value != null)
				{
					// A failed TryParse or a null input yields default(DateTime), which is
					// DateTime.MinValue.
					var caseNormalized = value.ToString().ToLower();
					DateTime parsedValue;
					if (DateTime.TryParse(caseNormalized, out parsedValue))
					{
						value = parsedValue;
					}
					else
					{
						// wrong date format or NullDate = '00/00/0000'
						value = default(T);
					}
				}
				else
				{
					value = default(T);
				}
			}
			else if (typeof(T) == typeof(bool?))
			{
				value = BoolNullParser.Parse(value);
			}
			else if (typeof(T) == typeof(int?))
			{
				value = IntegerNullParser.Parse(value);
			}
		    else if (typeof (T) == typeof (IValueRow))
		    {
		        // A blank string becomes null and any other string is wrapped in a dummy row.
		        // Non-string input is passed on for the cast.
		        if (value != null && value is string)
		        {
		            var stringValue = (value as string);
                    if (String.IsNullOrWhiteSpace(stringValue))
                        value = null;
		            else
		            {
		                _log.WarnFormat("Der Wert {0} ist keine ValueRow", stringValue);
		                var valueRow = ValueRow.CreateDummy(stringValue);
		                value = valueRow;
		            }
		        }

		    }




			
			return value;
		}

        /// <summary>
        /// The constructor parses _value again, so the raw fields are overwritten directly
        /// afterwards. Validity, CalculatedValidatedState and Alternatives share the same instances
        /// as the original. Source is assigned after _validity, so a safe recognition validity may
        /// still replace the copied one according to the Source setter rules.
        /// </summary>
        public ValidationInputField<T> DeepCopy()
        {
            var result = new ValidationInputField<T>(Name, _value, IsUserInput, RecognitionSource);
            result._value = _value;
            result._calculatedValue = _calculatedValue;
		    result._recognitionSource = RecognitionSource;
            result._validity = Validity;
            result._calculatedValidatedState = CalculatedValidatedState;
            result.ValueChanged = ValueChanged;
            result.StateChanged = StateChanged;
            result.IsUserInput = IsUserInput;
            result.MandatoryValidationFailed = MandatoryValidationFailed;
            result.Name = Name;
            result.StackTraceSource = StackTraceSource;
            result.Alternatives = Alternatives;
            result.Source = Source;
            result.DisplayName = DisplayName;
            return result;
        }


		#region Equals & GetHashCode

		public override bool Equals(object obj)
		{
			var other = obj as ValidationInputField<T>;
			return Equals(other);
		}

        public override int GetHashCode()
        {
            // Only the two values feed the hash, while Equals also compares Validity, so equal
            // fields always produce equal hashes.
            return EqualityComparer<T>.Default.GetHashCode(Value)*397 ^ EqualityComparer<T>.Default.GetHashCode(CalculatedValue)*397;
        }

		/// <summary>
		/// Name is not compared, so two fields with different names but the same values and
		/// validity are equal.
		/// </summary>
		public bool Equals(ValidationInputField<T> other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			if (!Equals(Validity, other.Validity)) return false;
			if (!Equals(Value, other.Value)) return false;
			if (!Equals(CalculatedValue, other.CalculatedValue)) return false;
			return true;
		}

		#endregion

		/// <summary>
		/// An empty field shows only its name with a marker, so missing input stands out in a list.
		/// </summary>
		public override string ToString()
		{
			if (IsEmpty)
			{
				// this is the most important part (user is looking at input region)
				// Note: (if list is sorted, you can see what data of phase Input may be missing)
				return string.Format("{0} - LEER", Name);
			}

			return string.Format("{0} - Value: {1}, CalculatedValue: {2}, ValidatedState: {3}", Name, _value, _calculatedValue, _validity);
		}

		/// <summary>
		/// This method will create a new object because fields are sent to validation server as prototype-objects of T
		/// where T is derived from DataValidationObject
		/// </summary>
		/// <returns></returns>
		public ValidationInputField<object> GetAsObjectField()
		{
			// The initializer writes _validity directly to skip the setter rules. ValueChanged is
			// copied after Value and CalculatedValue have been assigned, which replaces the flag
			// those setters raised on the new, already initialized object.
			var result = new ValidationInputField<object>(Name, Value, IsUserInput, RecognitionSource)
			{
				Value = Value,
				CalculatedValue = CalculatedValue,
				_validity = Validity,
				ValueChanged = ValueChanged,
				StateChanged = StateChanged,
				MandatoryValidationFailed = MandatoryValidationFailed,
				Source = Source
			};
		    var nullableDateTime = result.Value as DateTime?;
		    // DateTime.MinValue is treated as no date and cleared without raising a change. Any
		    // other out-of-range date is cleared, raises ValueChanged and is marked wrong by
		    // calculation.
		    if (nullableDateTime != null && !nullableDateTime.Value.IsDateTimeInValidRange())
		    {
		        if (nullableDateTime == DateTime.MinValue)
		        {
		            result.Value = null;
		            result.ValueChanged = false;
		        }
		        else
		        {
		            result.Value = null;
		            result.ValueChanged = true;
		            result.Validity = ValidityContainer.WrongByCalculation;
		        }
		    }
		    return result;
		}


        /// <summary>
        /// Sets validity without the priority rules and without raising StateChanged.
        /// </summary>
        internal void ForceSetValidity(ValidityContainer validityContainer)
	    {
	        _validity = validityContainer;
	    }


        /// <summary>
        /// Shared empty template created with the CanNotLearn source; its validity containers are
        /// cloned from the default.
        /// </summary>
        public static readonly ValidationInputField<T> Empty = new ValidationInputField<T>("Empty", default(T), false, 
			RecognitionSource.CanNotLearn) { Validity = defaultValidityContainer.Clone() as ValidityContainer, CalculatedValidatedState = defaultValidityContainer.Clone() as ValidityContainer, CalculatedValue = default(T), Value = default(T) };
        private static HashSet<string> _loggedErrors = new HashSet<string>();

		private readonly bool _isInitialized = false;

		private T _calculatedValue;

        private readonly Type _valueType;
	    private RecognitionSource _recognitionSource;
	}
}
