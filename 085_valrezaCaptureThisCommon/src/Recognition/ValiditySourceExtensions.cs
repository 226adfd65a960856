/*
 * Looks up the translated display name for a ValiditySource value, using the enum member's name
 * and the enum type as the lookup key.
 */
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Recognition
{
    public static class ValiditySourceExtensions
    {
        public static string GetDisplayName(this ValiditySource validitySource)
        {
            var name = validitySource.ToString();
            var type = typeof(ValiditySource);

            return DisplayNameAttributeHelper.GetTranslatedName(type, name);
        }
    }
}
