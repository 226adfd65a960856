using valreza.AF.Common.Logging;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.HumanReadableRepresentation.Conversion;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace valreza.HumanReadableRepresentation
{
    /// <summary>
    /// Provides methods to read and convert invoice data into strongly-typed object models
    /// using name-based mapping and type conversion.
    /// </summary>
    /// <remarks>
    /// <code language="csharp">
    /// valreza.HumanReadableRepresentation.InvoiceReader.FillProperties(new valreza.HumanReadableRepresentation.Model.DocumentData(), (System.Collections.Generic.List&lt;valreza.ElectronicDataInterchange.SchemaMapper.SchemaMapperResult&gt;) null);
    /// </code>
    /// 
    /// 
    /// This helper class combines dynamic property injection with schema mapping functionality.
    /// It enables populating POCO objects based on <see cref="valreza.ElectronicDataInterchange.SchemaMapper.SchemaMapperResult"/> 
    /// collections, where property values are resolved by matching the property name to the internal field name.
    /// </remarks>
    public class InvoiceReader
    {
        /// <summary>
        /// Only conversion failures are logged here; fields that are missing or have no result are
        /// skipped without any log entry.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(InvoiceReader));

        /// <summary>
        /// Overload that accepts a flat list of schema mapper results and groups them implicitly.
        /// </summary>
        /// <param name="item">The object to populate.</param>
        /// <param name="schemaMapperResults">A flat list of mapped values.</param>
        public static T FillProperties<T>(T item, List<SchemaMapperResult> schemaMapperResults)
        {
            // Results are grouped by InternalFieldName, so a field that occurs more than once
            // keeps all its results under one key. A null InternalFieldName makes ToDictionary
            // throw, and a null list throws before any property is filled.
            return FillProperties(
                item,
                schemaMapperResults
                    .GroupBy(x => x.InternalFieldName)
                    .ToDictionary(x => x.Key, x => x.ToList())
            );
        }

        /// <summary>
        /// Fills the public properties of the specified object using values from a dictionary of schema mapper results.
        /// </summary>
        /// <remarks>
        /// Only properties that match the group names in <paramref name="schemaMapperResults"/> 
        /// (by property name) are updated with converted values.
        /// </remarks>
        /// <param name="item">The target POCO object to populate.</param>
        /// <param name="schemaMapperResults">A dictionary with grouped schema mapper results.</param>
        /// <returns>The same object instance with populated properties.</returns>
        public static T FillProperties<T>(
            T item,
            Dictionary<string, List<SchemaMapperResult>> schemaMapperResults)
        {
            // typeof(T) is the compile-time type, not the runtime type of item. If an instance is
            // passed as a base type or as object, properties that exist only on the subclass are
            // not filled.
            var props = typeof(T).GetProperties();
            // objectName is not used further down in this method.
            string objectName = typeof(T).Name;

            // Matching uses the property name, not InvoicePropertyAttribute.InvoiceIdentifier.
            // AmountValues.TaxRate1 (attribute "Rate19Value") and DocumentData.OrderNo (attribute
            // "OrderNumber") therefore match only a field with that exact property name.
            foreach (var property in props)
            {
                // Find matching schema key
                var key = schemaMapperResults.FirstOrDefault(x => x.Key == property.Name).Key;
                // The key comparison is ordinal and case-sensitive, so "documentdate" does not
                // match DocumentDate. If no key matches, the property keeps its initial value, for
                // example CurrencyUnit stays "€".
                if (key == null)
                {
                    continue;
                }

                // Get the mapping result
                var mapping = schemaMapperResults[key].FirstOrDefault();
                // Only the first result of a group is used; later duplicates for the same field
                // are ignored.
                if (mapping == null)
                {
                    continue;
                }

                // Each property is converted in its own try block, so one bad value does not stop
                // the remaining properties from being filled.
                try
                {
                    // SetValue throws for read-only properties, which are caught here; that
                    // includes properties without a setter.
                    var convertedValue = ConvertValue(mapping.Value, property.PropertyType);
                    property.SetValue(item, convertedValue);
                }
                catch (Exception ex)
                {
                    // After a failed conversion the property keeps whatever value it had before.
                    // Only the message is logged, without the stack trace.
                    Log.Error($"Error setting {property.Name}: {ex.Message}");
                }
            }
            // item is filled in place and returned. For a struct T, the caller has to use the
            // returned value.
            return item;
        }

        /// <summary>
        /// Converts a raw value to the target property type, handling common formats for 
        /// string, DateTime, and decimal types.
        /// </summary>
        /// <param name="value">The raw value from the schema result.</param>
        /// <param name="targetType">The target property type.</param>
        /// <returns>The converted value.</returns>
        private static object ConvertValue(object value, Type targetType)
        {
            // Null can be assigned to reference types and Nullable<T>. For a non-nullable value
            // type such as InvoiceItem.Quantity (decimal), a null throws, and the caller logs it.
            if (value == null)
            {
                if (targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null)
                    throw new InvalidCastException("Cannot convert null to non-nullable value type");

                return null;
            }

            // For a decimal? target, actualType is decimal; both ChangeType and the parsers need
            // the underlying type.
            var actualType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            var stringValue = value as string;

            // Try to convert the value to the target type
            if (stringValue == null)
                return Convert.ChangeType(value, actualType);

            // Handle specific types
            if (actualType == typeof(DateTime))
            {
                // TryParse uses the current thread culture. "03.04.2025" is 3 April under de-DE
                // and an error under en-US.
                if (DateTime.TryParse(stringValue, out var dateValue))
                {
                    return dateValue;
                }
                throw new FormatException($"Could not convert '{stringValue}' to DateTime");
            }

            if (actualType == typeof(decimal))
            {
                // This also depends on the culture: under de-DE "1.234,50" parses as 1234.50,
                // while "1234.50", which lacks the culture's decimal separator, is read with a dot
                // decimal.
                var numberFormat = CultureInfo.CurrentCulture.NumberFormat;
                if (numberFormat.NumberDecimalSeparator != "." && stringValue.Contains(".")
                    && !stringValue.Contains(numberFormat.NumberDecimalSeparator)
                    && decimal.TryParse(stringValue, NumberStyles.Number, CultureInfo.InvariantCulture, out var invariantValue))
                {
                    return invariantValue;
                }
                if (decimal.TryParse(stringValue, out var decimalValue))
                {
                    return decimalValue;
                }
                throw new FormatException($"Could not convert '{stringValue}' to decimal");
            }

            // For other types, try general conversion
            return Convert.ChangeType(value, actualType);
        }
    }
}
