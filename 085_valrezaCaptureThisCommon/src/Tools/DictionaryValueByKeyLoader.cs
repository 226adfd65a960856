/*
 * Extension methods that read a key from a string- or object-valued dictionary and turn its text
 * into a typed value. Each GetValueByKey goes through the matching GetTextByKey and then
 * GenericParser.InternalValueParser. It returns the default when the key is absent or the parser
 * yields null. Blank keys throw ArgumentOutOfRangeException before any lookup, while a null
 * dictionary reads as a missing key.
 */
using System;
using System.Collections.Generic;

using valreza.AF.Common.Parser;

namespace valreza.CaptureThis.Common.Tools
{
    //string
    public static class DictionaryValueByKeyLoader
    {
        /// <summary>
        /// Returns null for a null dictionary or a missing key. A present key returns its stored
        /// value, which may itself be null.
        /// </summary>
        public static string GetTextByKey(this IDictionary<string, string> dictionary, string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException("key", "Der Key darf nicht leer sein!");
            }

            string value = null;
            if (dictionary != null &&
                !string.IsNullOrWhiteSpace(key) &&
                dictionary.ContainsKey(key))
            {
                value = dictionary[key];
            }

            return value;
        }

        //generic
        public static T GetValueByKey<T>(this IDictionary<string, string> dictionary, string key)
        {
            // Delegates to the defaulting overload with default(T), e.g. 0 for int or null for a
            // reference type.
            var result = dictionary.GetValueByKey<T>(key, default(T));
            return (T)result;
        }

        //generic
        public static T GetValueByKey<T>(this IDictionary<string, string> dictionary, string key, T defaultValue)
        {
            var text = dictionary.GetTextByKey(key);
            if (text == null) return defaultValue;

            var valueFromString = GenericParser.InternalValueParser<T>(text);
            if (valueFromString == null) return defaultValue;
            return (T)valueFromString;
        }

        //string
        public static string GetTextByKey(this IDictionary<string, object> dictionary, string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException("key", "Der Key darf nicht leer sein!");
            }

            string value = null;
            if (dictionary != null &&
                !string.IsNullOrWhiteSpace(key) &&
                dictionary.ContainsKey(key))
            {
                value = dictionary[key]?.ToString() ?? "";
            }

            return value;
        }

        //generic
        public static T GetValueByKey<T>(this IDictionary<string, object> dictionary, string key)
        {
            var result = dictionary.GetValueByKey<T>(key, default(T));
            return (T)result;
        }

        //generic
        public static T GetValueByKey<T>(this IDictionary<string, object> dictionary, string key, T defaultValue)
        {
            // Non-string values pass through ToString and are then parsed back into T.
            var text = dictionary.GetTextByKey(key);
            if (text == null) return defaultValue;

            var valueFromString = GenericParser.InternalValueParser<T>(text);
            if (valueFromString == null) return defaultValue;
            return (T)valueFromString;
        }
    }
}
