/*
 * Holds a field's validity as a state, a source, a matching kind and an optional message. State
 * and source are fixed at construction, while message and matching validity stay settable. Every
 * named static property returns a fresh instance, so callers can change those settable values
 * without touching shared ones. Equality looks at state, source and message, hashing at state and
 * source, and ordering at state only. The extension class turns a container into a translated
 * display string through a translation service resolved from the IoC kernel.
 */
using System;
using System.Diagnostics;
using valreza.AF.Common;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CaptureThis.Common.Recognition
{
	[Serializable]
	public class ValidityContainer : ICloneable, IComparable<ValidityContainer>
	{
		#region private fields

		[NonSerialized]
		private readonly string _buildStack;

		private readonly ValidityState _state;
		private readonly ValiditySource _source;
		private string _message;
		private MatchingValidity _matchingValidity;

		#endregion private fields

		#region contructors

		/// <summary>
		/// Defaults to an Unsafe state with Unknown source, Unknown matching validity and no
		/// message.
		/// </summary>
		public ValidityContainer()
			:this(ValidityState.Unsafe)
		{
		}

        public ValidityContainer(ValidityState state)
			: this(state, ValiditySource.Unknown, MatchingValidity.Unknown, null)
		{
		}

        public ValidityContainer(ValiditySource source)
            : this(ValidityState.Unsafe, source, MatchingValidity.Unknown, null)
        {
        }

        /// <summary>
        /// Forwards to the main constructor with message and matching validity swapped in the
        /// parameter list; because message has no default here, a call with only state and source
        /// binds to the main constructor.
        /// </summary>
        public ValidityContainer(ValidityState state, ValiditySource source, string message, MatchingValidity matchingValidity = MatchingValidity.Unknown)
        :this(state, source, matchingValidity, message)
        {
        
        }

	    public ValidityContainer(ValidityState state, ValiditySource source, MatchingValidity matchingValidity=MatchingValidity.Unknown, string message=null)
		{
			_state = state;
			_source = source;
			_matchingValidity = matchingValidity;

			// Goes through the property setter; since _message is still null at this point, no
			// debug line is written during construction.
			Message = message;
		}

        #endregion contructors

        #region properties

        public virtual string BuildStack
		{
			get { return _buildStack; }
		}

		public ValidityState State
		{
			get { return _state; }
		}

		public ValiditySource Source
		{
			get { return _source; }
		}

		public string Message
		{
			get { return _message; }
			// The debug trace fires only when a non-blank message is replaced by a different
			// value, including null; assigning the same value does nothing.
			set
			{
				if (_message != value)
				{
					if (!string.IsNullOrWhiteSpace(_message))
					{
						Debug.WriteLine(@"Change Message from " + _message + @" to " + value);
					}

					_message = value;
				}
			}
		}

        public MatchingValidity MatchingValidity
        {
            get { return _matchingValidity; }
            set { _matchingValidity = value; }
        }

        #endregion properties

        #region public static methods

        public int CompareTo(ValidityContainer other)
		{
			// Orders by the numeric order of ValidityState alone; a null other is treated as
			// having state None.
			return other != null ? State.CompareTo((other).State) : State.CompareTo(ValidityState.None);
		}

		public override string ToString()
		{
			// Example: Valid from Import with Unknown matching and no message gives 'Valid' by
			// 'Import/Unknown'; a non-blank message is appended in parentheses.
			return !string.IsNullOrWhiteSpace(_message) ? $"'{_state}' by '{_source}/{_matchingValidity}' ({_message})" : $"'{_state}' by '{_source}/{_matchingValidity}'";
		}

        [Obsolete("Use ValidityContainerExtension.GetDisplayName")]
        public string FormatAsTooltipString(ITranslationService translationService)
        {
            return this.GetDisplayName();
        }
		
		public ValidityContainer Copy()
		{
			// Produces an equal instance with the same state, source, matching validity and
			// message, so later setter calls on the copy leave this one unchanged.
			var valContainer = new ValidityContainer(State, Source, MatchingValidity, Message);
			return valContainer;
		}

		#region implementation of 
		public object Clone()
		{
			return Copy();
		}
		#endregion implementation of 
		public bool IsSafe()
		{
			return State.IsSafe();
		}
		#endregion public static methods

		public bool IsUserOrCompletion()
		{
			return Source == ValiditySource.User || Source == ValiditySource.Completion;
		}

		public bool IsUser()
		{
			return Source == ValiditySource.User;
		}

		/// <summary>
		/// True only for the Lookup source.
		/// </summary>
		public bool ByBusinessRule()
		{
			return Source == ValiditySource.Lookup;
		}

		public bool IsUnsafe()
		{
			return _state == ValidityState.Unsafe;
		}

        public bool IsWrong()
        {
            return _state == ValidityState.Wrong;
        }

        #region operators
        public bool Equals(ValidityContainer other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// MatchingValidity is not compared, so containers that differ only there are equal;
			// the static object.Equals boxes the enum values before comparing them.
			var result = Equals(other._state, _state) && Equals(other._source, _source) && Equals(other._message, _message);
			return result;
		}

		public override bool Equals(object obj)
		{

			if (obj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Requires the exact ValidityContainer type, so through this overload an instance of a
			// derived class never equals a base instance.
			if (obj.GetType() != typeof(ValidityContainer))
			{
				return false;
			}

			return Equals((ValidityContainer)obj);
		}
	

		public override int GetHashCode()
		{
            // Uses only state and source, which are both part of Equals, so equal containers
            // always share a hash; containers that differ only in message simply collide.
            return _state.GetHashCode()*397 ^ _source.GetHashCode();
        }


		public static bool operator ==(ValidityContainer c1, ValidityContainer c2)
		{
			// The static object.Equals checks null and reference identity before calling the
			// override, so two nulls compare equal and a null never equals an instance.
			return Equals(c1, c2);
		}

		public static bool operator !=(ValidityContainer c1, ValidityContainer c2)
		{
			return !(c1==c2);
		}

        #endregion operators

        #region common _validity

        /// <summary>
        /// Each getter below builds a new container; getters that pass no matching argument keep
        /// MatchingValidity.Unknown, for example WrongByCalculation.
        /// </summary>
        public static ValidityContainer SafeByImport
		{
			get { return new ValidityContainer(ValidityState.Valid, ValiditySource.Import); }
		}

		public static ValidityContainer UnsafeByImport
		{
			get { return new ValidityContainer(ValidityState.Unsafe, ValiditySource.Import); }
		}

		public static ValidityContainer SafeByCalculation
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.Calculation, MatchingValidity.Calculated); }
        }

        public static ValidityContainer SafeByLearning
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.Learning, MatchingValidity.ValueInDataBase); }
        }

        public static ValidityContainer UnsafeByCalculation
        {
            get { return new ValidityContainer(ValidityState.Unsafe, ValiditySource.Calculation, MatchingValidity.Calculated); }
        }

        public static ValidityContainer UnsafeByRecognition
        {
            get { return new ValidityContainer(ValidityState.Unsafe, ValiditySource.Recognition, MatchingValidity.None); }
        }

        public static ValidityContainer WrongByCalculation
        {
            get { return new ValidityContainer(ValidityState.Wrong, ValiditySource.Calculation); }
        }

        public static ValidityContainer SafeByDatabase
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.DataBase, MatchingValidity.ValueInDataBase); }
        }

        public static ValidityContainer UnsafeByDatabase
        {
            get { return new ValidityContainer(ValidityState.Unsafe, ValiditySource.DataBase); }
        }

        public static ValidityContainer WrongByDatabase
        {
            get { return new ValidityContainer(ValidityState.Wrong, ValiditySource.DataBase); }
        }

        public static ValidityContainer SafeByUser
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.User, MatchingValidity.UserInput); }
        }

        public static ValidityContainer UnsafeByFormat
        {
            get { return new ValidityContainer(ValidityState.Unsafe, ValiditySource.Format); }
        }

        public static ValidityContainer SafeBySenderRecognition
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.SenderRecognition, MatchingValidity.ValueInDataBase); }
        }

        public static ValidityContainer WrongBySenderRecognition
        {
            get { return new ValidityContainer(ValidityState.Wrong, ValiditySource.SenderRecognition, MatchingValidity.ValueInDataBase); }
        }

        public static ValidityContainer SafeByReceiverRecognition
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.ReceiverRecognition, MatchingValidity.ValueInDataBase); }
        }

        public static ValidityContainer WrongByReceiverRecognition
        {
            get { return new ValidityContainer(ValidityState.Wrong, ValiditySource.ReceiverRecognition, MatchingValidity.ValueInDataBase); }
        }

        public static ValidityContainer SafeByRecognition
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.Recognition, MatchingValidity.ValueInDataBase); }
        }

        /// <summary>
        /// Produces the same values as SafeByUser.
        /// </summary>
        public static ValidityContainer ValidatedByUser
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.User, MatchingValidity.UserInput); }
        }

        public static ValidityContainer Default
        {
            get { return new ValidityContainer(); }
        }

        public static ValidityContainer WrongByDefault
        {
            get { return new ValidityContainer(ValidityState.Wrong); }
        }

        public static ValidityContainer WrongByCompletion
        {
            get { return new ValidityContainer(ValidityState.Wrong, ValiditySource.Completion); }
        }

        public static ValidityContainer SafeByCompletion
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.Completion); }
        }

        public static ValidityContainer UnsafeByCompletion
        {
            get { return new ValidityContainer(ValidityState.Unsafe, ValiditySource.Completion); }
        }

        public static ValidityContainer SafeByLookup
        {
            get { return new ValidityContainer(ValidityState.Valid, ValiditySource.Lookup); }
        }

        public static ValidityContainer UnsafeByLookup
        {
            get { return new ValidityContainer(ValidityState.Unsafe, ValiditySource.Lookup); }
        }

        public static ValidityContainer WrongByLookup
        {
            get { return new ValidityContainer(ValidityState.Wrong, ValiditySource.Lookup); }
        }
        #endregion common _validity
    }

    public static class ValidityContainerExtension
    {
        public static string GetDisplayName(this ValidityContainer validityContainer)
        {
            // The translation service is fetched from the kernel on every call.
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            var sb = new System.Text.StringBuilder();
            var validityState = validityContainer.State.GetDisplayName();
            sb.Append("'" + validityState + "'");

            // The source part, and the matching part nested inside it, appear only for a known
            // source; for example, Valid with an Unknown source yields just the quoted state.
            if (validityContainer.Source != ValiditySource.None && validityContainer.Source != ValiditySource.Unknown)
            {
                var durch = translationService.Translate(TranslationKeys.durch);
                var validitySource = validityContainer.Source.GetDisplayName();
                sb.Append(" " + durch + " '" + validitySource);

                if (validityContainer.MatchingValidity != MatchingValidity.None && validityContainer.MatchingValidity != MatchingValidity.Unknown)
                {
                    var matchVal = validityContainer.MatchingValidity.GetDisplayName();
                    sb.Append("/" + matchVal);
                }

                sb.Append("'");
            }

            var msg = validityContainer.Message;
            if (!string.IsNullOrWhiteSpace(msg))
            {
                // The message itself is passed as the translation key, and the result is wrapped
                // in parentheses.
                var result = translationService.Translate(msg);
                sb.Append(" (" + result + ")");
            }

            var rst = sb.ToString();
            return rst;
        }
    }
}
