/*
 * Describes one character class used in a format pattern: its kind, its allowed characters, a
 * display name and the pattern text. Equality and the hash combine Class with the
 * RelatedCharacters list.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;

namespace valreza.CaptureThis.Common.Formats
{
    public class FormatClass : IEquatable<FormatClass>
    {
        #region Implementation of IEquatable<FormatClass>

        public bool Equals(FormatClass other)
        {
            if (other == null) return false;

            if (ReferenceEquals(this, other)) return true;

            // The static object.Equals falls back to List<char>.Equals, which is reference
            // equality. Two instances with separate lists of the same characters are therefore
            // unequal unless they share one list.
            return Class == other.Class && Equals(RelatedCharacters, other.RelatedCharacters);
        }

        #endregion

        #region Overrides of Object

        public override bool Equals(object obj)
        {
            return Equals(obj as FormatClass);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the list's reference-based hash, which keeps it consistent with Equals
                // above.
                return ((int)Class*397) ^ (RelatedCharacters != null ? RelatedCharacters.GetHashCode() : 0);
            }
        }

        #endregion

        public enum FormatClassEnum
        {
            Custom,
            CapitalLetters,
            NonCapitalLetters,
            Numbers,
            SpecialSigns
        }

        public string DisplayName { get; set; }

        public List<char> RelatedCharacters { get; set; }

        public string Description { get; set; }

        public FormatClassEnum Class { get; set; }

        public string FormatString { get; set; }

        public FormatClass()
        {
            RelatedCharacters = new List<char>();
        }

        /// <summary>
        /// Returns null for instances built without a DisplayName, for example those created by
        /// BuildGroupFormats.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
