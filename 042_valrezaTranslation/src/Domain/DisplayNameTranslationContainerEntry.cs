/*
 * Holds one translation: an LCID, its text, and the upper-case two-letter ISO language name
 * derived from the LCID. Text never reads as blank, because the getter swaps a blank stored value
 * for "N/A". Equality and hashing use the LCID and the stored text field.
 */
using System;
using System.Globalization;

namespace valreza.Translation.Domain
{
    [Serializable]
    public class DisplayNameTranslationContainerEntry : ICloneable
    {
        private Int32 _lcid;
        private String _text;
        private String _twoLetterIsoCode;

        /// <summary>
        /// Through the chained constructors, the parameterless constructor defaults to LCID 1031
        /// and text "N/A".
        /// </summary>
        public DisplayNameTranslationContainerEntry() : this(1031)
        {
        }

        public DisplayNameTranslationContainerEntry(Int32 lcid) : this(lcid, "N/A")
        {
        }

        public DisplayNameTranslationContainerEntry(Int32 lcid, String text)
        {
            LCID = lcid;
            Text = text;
        }

        public Int32 LCID
        {
            get { return _lcid; }
            set
            {
                // The ISO code is recomputed only when the LCID changes to a positive value.
                // CultureInfo throws for an LCID it does not know.
                if (_lcid != value)
                {
                    _lcid = value;
                    if (_lcid > 0)
                    {
                        CultureInfo cultureInfo = new CultureInfo(_lcid);
                        _twoLetterIsoCode = cultureInfo.TwoLetterISOLanguageName.ToUpper();
                    }
                }
            }
        }

        public string TWOLetterISOCode
        {
            get { return _twoLetterIsoCode; }
        }

        public String Text
        {
            get
            {
                // Reading stores "N/A" into the field, so a later Equals sees the placeholder
                // rather than the blank value.
                if (String.IsNullOrWhiteSpace(_text))
                    _text = "N/A";
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public override string ToString()
        {
            return string.Format("LCID: {0}, Language: {1}, Text: {2}", LCID, TWOLetterISOCode, Text);
        }

        public object Clone()
        {
            // The copy starts at the default LCID and is then given this entry's text and LCID.
            // The ISO code is updated through the LCID setter.
            DisplayNameTranslationContainerEntry ret = new DisplayNameTranslationContainerEntry();
            ret.Text = Text;
            ret.LCID = LCID;

            return ret;
        }

        public bool Equals(DisplayNameTranslationContainerEntry other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other._lcid == _lcid && Equals(other._text, _text);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(DisplayNameTranslationContainerEntry))
                return false;
            return Equals((DisplayNameTranslationContainerEntry)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiplication wrap on overflow instead of throwing in a
                // checked build.
                return (_lcid * 397) ^ (_text != null ? _text.GetHashCode() : 0);
            }
        }


    }
}
