/*
 * Contract for translating a named file, returning a boolean result.
 */
namespace valreza.Translation.Service
{
    public interface IAutoTranslationWebService
    {
        bool TranslateFile(string fileName);
    }
}
