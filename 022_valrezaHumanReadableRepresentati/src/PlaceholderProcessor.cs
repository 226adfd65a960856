/*
 * Fills {{Name}} placeholders in HTML text from the public properties of an object that carry
 * InvoicePropertyAttribute, found by reflection. Each value goes through the attribute's
 * converter, a two-decimal number format or ToString, and is HTML-encoded except in the number
 * case. A null nullable floating-point value shows a dash, and a blank result falls back to the
 * attribute's Default. A result still blank is either left as a placeholder or, for an optional
 * one, removed together with its enclosing div or table row. CleanupPlaceholders then deletes
 * whatever placeholders remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using valreza.HumanReadableRepresentation.Conversion;

namespace valreza.HumanReadableRepresentation.HTML
{
    public class PlaceholderProcessor
    {
        public static string ReplacePlaceholders(string text, object dataObject, HumanReadableRepresentationConfiguration humanReadableRepresentationConfiguration)
        {
            // Empty text or a null object returns the text unchanged.
            if (string.IsNullOrEmpty(text) || dataObject == null)
            {
                return text;
            }

            var properties = GetPropertiesWithInvoiceAttribute(dataObject.GetType());

            foreach (var propInfo in properties)
            {
                var attribute = propInfo.GetCustomAttribute<InvoicePropertyAttribute>();
                if (attribute == null){ continue; }
                
                var placeholder = attribute.Placeholder;
                var converterType = attribute.Converter;
                var optional = attribute.Optional;
                var defaultValue = attribute.Default;
                // A new converter is made per property on every call; a type that is not an
                // IValueConverter yields null and falls through to the other branches.
                IValueConverter converter = null;

                if (string.IsNullOrEmpty(placeholder))
                {
                    continue;
                } 

                var value = propInfo.GetValue(dataObject);
                var placeholderValue = "";

                // Prüfung auf Nullable-Fließkommazahl
                Type type = propInfo.PropertyType;
                Type underlyingType = Nullable.GetUnderlyingType(type) ?? type; // Typ ohne Nullable
                bool isNullable = Nullable.GetUnderlyingType(type) != null;     // War es ein Nullable-Typ?

                // Prüfen, ob der zugrunde liegende Typ eine Fließkommazahl ist
                bool isFloatingPoint = underlyingType == typeof(decimal) ||
                                        underlyingType == typeof(double) ||
                                        underlyingType == typeof(float);

                // Ergebnis: true, wenn Nullable-Fließkommazahl
                bool isNullableFloatingPoint = isNullable && isFloatingPoint;

                if (value != null)
                {
                    // Wenn Converter definiert ist in Attribut selbst
                    if (converterType != null && (converter = Activator.CreateInstance(converterType) as IValueConverter) != null)
                    {
                        placeholderValue = WebUtility.HtmlEncode(converter.Convert(value, humanReadableRepresentationConfiguration));
                    }
                    // andernfalls falls Fließkommazahl zweistelliges Format verwenden
                    else if (isFloatingPoint)
                    {
                        // N2 uses the current culture, so 1234.5 becomes "1,234.50" under en-US;
                        // this output is not HTML-encoded.
                        placeholderValue = string.Format("{0:N2}", value);
                    }
                    // oder normal und ohne Transformation verwenden
                    else
                    {
                        placeholderValue = WebUtility.HtmlEncode(value.ToString());
                    }
                }
                else
                {
                    // Nullwert-Fließkommazahl kriegen immer einen Platzhalter
                    if(isNullableFloatingPoint)
                    {
                        // Only nullable float, double or decimal values get the dash; other null
                        // values stay blank.
                        placeholderValue = "&ndash;";
                    }
                }

                // wenn Default definiert, dann leeren Wert mit Default befüllen
                if(!string.IsNullOrWhiteSpace(defaultValue) && string.IsNullOrWhiteSpace(placeholderValue))
                {
                    // The dash is not whitespace, so a Default never replaces it; Default only
                    // fills a result that is empty or whitespace.
                    placeholderValue = defaultValue;
                }

                // A blank, non-optional value leaves its placeholder for CleanupPlaceholders.
                if (!string.IsNullOrWhiteSpace(placeholderValue))
                {
                    // The placeholder name is used as a regex pattern, and every occurrence is
                    // replaced.
                    text = Regex.Replace(text, "{{" + placeholder + "}}", placeholderValue);
                }
                else if(optional)
                {
                    text = RemovePlaceholderArea(text, placeholder);
                }
            }

            return text;
        }

        private static string RemovePlaceholderArea(string text, string placeholderName)
        {
            // Without Singleline the dot stops at line ends, and the greedy parts span from the
            // first <div> to the last </div> on that line: "<div>a</div><div>{{X}}</div>" is
            // removed entirely.
            text = Regex.Replace(text, "<div>.*{{" + placeholderName + "}}.*<\\/div>", string.Empty);
            // The text before the placeholder cannot contain "</tr>", and the text after it cannot
            // cross "<tr>", so only the row holding the placeholder goes, even across line breaks.
            text = Regex.Replace(text, "<tr>(?:[^<]|<(?!\\/tr>))*{{" + placeholderName + "}}(?:[^<]|<(?!tr>))*?<\\/tr>", string.Empty);

            return text;
        }

        private static IEnumerable<PropertyInfo> GetPropertiesWithInvoiceAttribute(Type type)
        {
            // Public instance properties, inherited ones included.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                       .Where(p => p.GetCustomAttribute<InvoicePropertyAttribute>() != null);
        }

        public static string CleanupPlaceholders(string text)
        {
            // Lazy per line: in "{{A}} text {{B}}" each placeholder is removed on its own, and the
            // text between stays.
            var regex = "{{.*?}}";
            return Regex.Replace(text, regex, string.Empty);
        }
    }

}
