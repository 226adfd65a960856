/*
 * Normalize2 turns a string into a comparison form: it replaces foreign characters, strips special
 * characters, lowercases, and then applies two fixed word substitutions.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Core.Services.Recognition
{
    public static class AlgorithmNormalizer
    {
        public static string Normalize2(this string input)
        {
            // Lowercasing runs before the two Replace calls because their search strings are
            // lowercase, so the substitutions match whatever case the input had.
            return input
                .ReplaceForeignCharacters() // Alle fremden Zeichen in Unicode-Standard ersetzen ü  (auch weitere aus anderen Alphabeten)
                .RemoveSpecialChars(true) // Alle Sonderzeichen entfernen
                .ToLower()
                .Replace("rampe", "jalbeno")
                .Replace("rheinmeltall", "rheinmetall")
                ;
        }
    }
}
