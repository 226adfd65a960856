/*
 * Resolves a string to the DocumentInputType value whose GetName result equals it exactly,
 * scanning all enum values and returning the first match.
 */
using System;
using valreza.CaptureThis.Common.Doctypes;

namespace valreza.CompletionV2.Common.Models
{
    public static class DocumentInputTypeExtensions
    {
        public static DocumentInputType GetFromName(this string input)
        {
            foreach (DocumentInputType myValue in Enum.GetValues(typeof(DocumentInputType)))
            {
                if (myValue.GetName() == input)
                {
                    return myValue;
                }
            }

            // When no value matches, this throws instead of returning a default.
            throw new InvalidOperationException("Attribut nicht vorhanden: " + input);
        }
    }
}
