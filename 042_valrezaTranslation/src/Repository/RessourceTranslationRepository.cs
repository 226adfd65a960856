/*
 * Reads translations through CommonResource's resource manager for the given culture; SetText does
 * nothing, so texts here cannot be changed.
 */
using System.Globalization;

namespace valreza.Translation.Repository
{
    public class RessourceTranslationRepository : ITranslationRepository
    {
        public string GetText(string textKey, CultureInfo cultureInfo)
        {
            string translation = CommonResource.ResourceManager.GetString(textKey, cultureInfo);
            return translation;
        }

        public void SetText(string textKey, CultureInfo cultureInfo, string translation)
        {
        }
    }
}
