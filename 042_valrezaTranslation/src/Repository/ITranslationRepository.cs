/*
 * Contract for reading and storing a translated text by key and culture.
 */
using System.Globalization;

namespace valreza.Translation.Repository
{
    public interface ITranslationRepository
    {
        string GetText(string textKey,CultureInfo cultureInfo);

        void SetText(string textKey,CultureInfo cultureInfo , string translation);
    }
}
