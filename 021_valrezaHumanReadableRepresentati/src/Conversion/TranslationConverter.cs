using valreza.AF.Common;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Globalization;

namespace valreza.HumanReadableRepresentation.Conversion
{
    /// <summary>
    /// Converts a string value into a localized translation using LCID settings from configuration.
    /// </summary>
    /// <remarks>
    /// When no positive LCID is configured, the value is translated without an explicit culture.
    /// </remarks>
    public class TranslationConverter : IValueConverter
    {
        /// <summary>
        /// Translates the string value using the culture from the configuration, or without an explicit culture if no positive LCID is configured.
        /// </summary>
        /// <param name="value">The string object to translate.</param>
        /// <param name="configuration">The configuration object containing the LCID.</param>
        /// <returns>The translated string, or null if the value is empty.</returns>
        /// <exception cref="ArgumentNullException">Thrown when configuration is null.</exception>
        public string Convert(object value, HumanReadableRepresentationConfiguration configuration)
        {
            // configuration is required even though the interface gives it a default of null.
            // Callers that rely on that default throw here.
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            string requestedData = value?.ToString();
            // Blank input returns before the container is accessed, so blank labels need no
            // translation service.
            if (string.IsNullOrWhiteSpace(requestedData))
            {
                return null;
            }
            ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // If the key is missing or is not a boxed int, res stays 0, and the value is
            // translated without an explicit culture.
            configuration.TryGet<int>("TRANSLATION_HUMAN_READABLE_REPRESENTATION_LCID", out int res);
            // A positive LCID picks the culture, for example 1031 for de-DE, and passes the
            // original text as the fallback. An LCID that is not known throws a
            // CultureNotFoundException.
            var lcid = res <= 0 ?
                 _translationService.Translate(requestedData) :
                 _translationService.Translate(requestedData, new CultureInfo(res), requestedData);
            return lcid;
        }
    }
}
