using System;

namespace valreza.HumanReadableRepresentation.Conversion
{
    /// <summary>
    /// Converts a <see cref="DateTime"/> object into a formatted string.
    /// </summary>
    /// <remarks>
    /// The expected format is <c>dd.MM.yyyy</c>, typical for Germany.
    /// Returns null if the input is not a valid DateTime or is null.
    /// </remarks>
    public class DateConverter : IValueConverter
    {
        /// <summary>
        /// Converts a <see cref="DateTime"/> object to its string representation in the format dd.MM.yyyy.
        /// </summary>
        /// <param name="value">The object to convert, expected to be a System.DateTime?.</param>
        /// <param name="configuration">An optional configuration parameter for customizing conversion behavior.</param>
        /// <returns>The formatted string representation of the date or null if input is null.</returns>
        public string Convert(object value, HumanReadableRepresentationConfiguration configuration = null)
        {
			// Null and non-DateTime input both return null. A date string is not parsed here; only
			// boxed DateTime values are formatted.
			if (value == null)
                return null;
            // The custom format uses the current culture's date separator. For example, 2025-03-09
            // becomes "09.03.2025", and under a culture with "/" it becomes "09/03/2025".
            if (value is DateTime date)
                return date.ToString("dd.MM.yyyy");
            return null;
        }
    }
}
