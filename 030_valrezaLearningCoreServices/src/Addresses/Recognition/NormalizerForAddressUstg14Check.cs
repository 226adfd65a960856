/*
 * Builds a compact comparison key from an address string. It applies ReplaceUmlaut2, lowercases
 * the text, removes spaces and folds street spellings to "str". It then runs up to two more
 * cleanup extensions, depending on the flags.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    public static class NormalizerForAddressUstg14Check
    {
        public static string NormalizeForAddressCheck(this string inputAddress,
            bool removeSpecialChars = true,
            bool replaceForeignCharacters = true)
        {
            var normalizedAdress = inputAddress.ReplaceUmlaut2();
            // Lowercasing and removing spaces first lets the spelling folds match any case or
            // spacing; for example "Haupt Strasse 5" becomes "hauptstrasse5" and then "hauptstr5".
            normalizedAdress = normalizedAdress.ToLower()
                .Replace(" ", "")
                .Replace("str.", "str")
                .Replace("strasse", "str")
                .Replace("straße", "str")
                .Replace("strase","str");

            if (removeSpecialChars)
            {
                normalizedAdress = normalizedAdress.RemoveSpecialCharsAndWhitespaces();
            }

            if (replaceForeignCharacters)
            {
                normalizedAdress = normalizedAdress.ReplaceForeignCharacters();
            }
            return normalizedAdress;
        }
    }
}
