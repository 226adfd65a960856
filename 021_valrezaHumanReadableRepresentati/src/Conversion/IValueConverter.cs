namespace valreza.HumanReadableRepresentation.Conversion
{
    /// <summary>
    /// Defines a contract for converting raw values into display-friendly strings.
    /// </summary>
    /// <remarks>
    /// Used throughout the HumanReadableRepresentation pipeline to encapsulate formatting logic 
    /// such as date/time conversions or translations.
    /// </remarks>
    public interface IValueConverter
    {
        /// <summary>
        /// Converts the raw input value into a formatted string representation.
        /// </summary>
        /// <param name="value">The raw input value (e.g., a DateTime, Double, or string).</param>
        /// <param name="configuration">An optional configuration parameter for customizing conversion behavior.</param>
        /// <returns>The formatted string result, or null if conversion fails.</returns>
        string Convert(object value, HumanReadableRepresentationConfiguration configuration = null);
    }
}
