using valreza.Translation.Domain;

namespace valreza.Learning.Domain
{
    internal interface ITranslateable
    {
        /// <summary>
        /// DisplayNameTranslationCSV and DisplayNameTranslationContainer hold the same translations
        /// in two forms.
        /// </summary>
        string DisplayNameTranslationCSV { get; set; }

        DisplayNameTranslationContainer DisplayNameTranslationContainer { get; set; }

        /// <summary>
        /// Name use for display in applications. Returns the translated name if no culture is set with 
        /// the TranslationProvider.ThreadCulture variable.
        /// </summary>
        string DisplayName { get; }
    }
}
