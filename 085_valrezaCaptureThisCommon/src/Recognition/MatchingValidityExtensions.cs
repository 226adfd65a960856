/*
 * Gives the translated display name of a MatchingValidity value by passing its enum member name
 * and type to DisplayNameAttributeHelper.GetTranslatedName.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Presentation;
using System;

namespace valreza.CaptureThis.Common.Recognition
{
    public static class MatchingValidityExtensions
    {
        public static string GetDisplayName(this MatchingValidity matchingValidity)
        {
            string str = matchingValidity.ToString();
            Type type = typeof(MatchingValidity);
            string value = DisplayNameAttributeHelper.GetTranslatedName(type, str);
            return value;
        }
    }
}
