using System;
using valreza.CaptureThis.Common.Language;

namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Type checks compare the declared value type exactly, so both the plain and the nullable form
    /// must be listed.
    /// </summary>
    public static class ValidationInputFieldExtension
    {
        /// <summary>
        /// Checks wether this field contains a decimal value.
        /// </summary>
        /// <param name="field">The field represented by <see cref="ISimpleValidationInputField"/></param>
        /// <returns>True if the value is a decimal or nullable decimal, otherwise false.</returns>
        public static bool IsDecimal(this ISimpleValidationInputField field)
        {
            // Both decimal and decimal? count, since input fields often hold nullable values.
            return field.ValueType == typeof(decimal) || field.ValueType == typeof(decimal?);
        }

        /// <summary>
        /// Checks wether this field contains a date value.
        /// </summary>
        /// <param name="field">The field represented by <see cref="ISimpleValidationInputField"/></param>
        /// <returns>True if the value is a DateTime or nullable DateTime, otherwise false.</returns>
        public static bool IsDate(this ISimpleValidationInputField field)
        {
            // Both DateTime and DateTime? count as dates.
            return field.ValueType == typeof (DateTime) || field.ValueType == typeof (DateTime?);
        }

        /// <summary>
        /// Checks wether this field contains a string value.
        /// </summary>
        /// <param name="field">The field represented by <see cref="ISimpleValidationInputField"/></param>
        /// <returns>True if the value is string, otherwise false.</returns>
        public static bool IsString(this ISimpleValidationInputField field)
        {
            // Only string itself matches; other types are not treated as strings.
            return field.ValueType == typeof (string);
        }
    }
}
