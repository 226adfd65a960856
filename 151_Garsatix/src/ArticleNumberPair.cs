/*
 * Stores one article number with its type, keeping the raw input in OriginalValue and a comparison
 * form in Value; ToString gives "type;value".
 */
using System;

namespace Garsatix
{
    public class ArticleNumberPair
    {
        string _type;
        string _value;
        string _originalValue;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string OriginalValue
        {
            get { return _originalValue; }
            set { _originalValue = value; }
        }

        public ArticleNumberPair(string type, string value)
        {
            _type = type;
            _originalValue = value;

            // For any type but TYPE1, spaces are removed, so "12 34" is stored as Value "1234"
            // while OriginalValue keeps "12 34".
            if (!string.IsNullOrEmpty(value) && !type.Equals("TYPE1")) value = value.Replace(" ", "");

            _value = value;
        }

        public override string ToString()
        {
            return _type + ";" + _value;
        }
    }
}
