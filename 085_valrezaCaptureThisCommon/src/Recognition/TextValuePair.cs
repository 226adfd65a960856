/*
 * Immutable-looking pair of a display text and an arbitrary value with value-based equality, so it
 * can be used as a list or combobox entry. Equality and the hash both combine the two members and
 * treat null as a regular value.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition
{
	/// <summary>
    /// Also combobox and highlight items
	/// </summary>
    public struct TextValuePair
	{
        private string _text;
        private object _value;

		public TextValuePair(string text, object value)
		{
			_text = text;
			_value = value;
		}

        /// <summary>
        /// Text to show (combobox values,...)
        /// </summary>
        public string Text { get { return _text; } }
        /// <summary>
        /// Value to result
        /// </summary>
        public object Value { get { return _value; } }

		/// <summary>
		/// Because this is a struct, Set changes only the copy it is called on. A pair read from a
		/// list or a property is not updated in place.
		/// </summary>
		public void Set(string text, object value)
		{
			_text=text;
			_value = value;
		}

		public override string ToString()
		{
			return String.Format("Text: {0}, Value: {1}", _text, _value);
		}

        public bool Equals(TextValuePair other)
        {
            return Equals(other._text, _text) && Equals(other._value, _value);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Only a boxed TextValuePair can be equal; any other type returns false.
            if (obj.GetType() != typeof(TextValuePair)) return false;
            return Equals((TextValuePair)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the text hash by 397 before the XOR keeps swapped text and value
                // from producing the same hash. Null members contribute 0.
                return ((_text != null ? _text.GetHashCode() : 0) * 397) ^ (_value != null ? _value.GetHashCode() : 0);
            }
        }
	}
}
