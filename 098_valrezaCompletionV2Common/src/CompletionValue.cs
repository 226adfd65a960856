/*
 * Holds one completed field value: the entered text, an optional internal value, the field's
 * display and internal names, its validity and its recognition source. DisplayValue prefers the
 * display text of a ValueRow internal value and otherwise falls back to the text. ToString returns
 * the text.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.CompletionV2.Common
{    
    [Serializable]
    public class CompletionValue
    {                
        private object _internalValue;
        private string _text;
        private string _fieldName;
        private string _internalFieldName;
        public ValidityContainer Validity;      
        public RecognitionSource DataSource;
        
        /// <summary>
        /// Chains to the text-only constructor with empty text, so the result has empty field names
        /// and a null internal value.
        /// </summary>
        [Obsolete("Use CompletionValue(string fieldName, string text, object internalValue)", false)]
        public CompletionValue() : this("")
        {
        }

        [Obsolete("Use CompletionValue(string fieldName, string text, object internalValue)", false)]
        public CompletionValue(String text): this(text, null)
        {
        }

        [Obsolete("Use CompletionValue(string fieldName, string text, object internalValue)", false)]
        public CompletionValue(String text, Object internalValue): this("", text, internalValue, "")
        {
        }

        /// <summary>
        /// Main constructor. internalFieldName defaults to an empty string, and the obsolete
        /// overloads reach here with an empty field name.
        /// </summary>
        public CompletionValue(string fieldName, String text, Object internalValue, string internalFieldName = "")
        {
            _fieldName = fieldName;
            _text = text;
            _internalValue = internalValue;
            _internalFieldName = internalFieldName;
        }

        /// <summary>
        /// Takes the same data as the main constructor in a different order: internal field name
        /// and internal value first, then display field name and text.
        /// </summary>
        public CompletionValue(string internalFieldName, object internalValue, string fieldName, String textValue)
            : this(fieldName, textValue, internalValue, internalFieldName)
        {
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public object InternalValue
        {
            get { return _internalValue; }
            set { _internalValue = value; }
        }

        public bool IsDoctypeField { get; set; }

        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value; }
        }

        public string InternalFieldName
        {
            get { return _internalFieldName; }
        set { _internalFieldName = value; }
        }

        /// <summary>
        /// For example, a ValueRow internal value yields that row's DisplayValue even when Text
        /// differs, while any other internal value, including null, yields Text.
        /// </summary>
        public string DisplayValue
        {
            get               
            {                
                    if (_internalValue is ValueRow)
                    {                        
                        var myVal = (ValueRow) _internalValue;
                        return myVal.DisplayValue;
                    }
                    return _text;
            }
        }

        public int FieldId { get; set; }

        public override string ToString()
        {
            return string.Format("{0}", _text);
        }
    }
}
