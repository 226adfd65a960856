using System.Globalization;

namespace valreza.Translation.Service
{
    /// <summary>
    /// Texts by key for the language of the <see cref="TranslationSession"/> or a given one; a key
    /// without translation gives the default text, or the key itself when there is none.
    /// </summary>
    public interface ITranslationService
    {
        string Translate(string key);

        string Translate(string key, string defaultText);

        string Translate(string key, int lcid, string defaultText);

        string Translate(string key, CultureInfo cultureInfo, string defaultText);

        TranslatedKey CreateTranslatedKey(string key);
    }
}
