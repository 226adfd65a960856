/*
 * Holds one recognized character with its confidence score, bounding region and a validity flag;
 * OcrItem keeps a list of these in Character.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace valreza.AF.Common.PageOcr
{
    [Serializable]
    public class OcrLetter : IEquatable<OcrLetter>
    {
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "char")]
        private char letter;
        private int confidence;

        public char Letter
        {
            get => letter;
            set => letter = value;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "char")]
        public int Confidence
        {
            get => confidence;
            set => confidence = value;
        }

        public Rectangle Region;

        private bool valid;

        public bool Valid
        {
            get => valid;
            set => valid = value;
        }

        /// <summary>
        /// Equality covers confidence, letter and validity but not Region, so the same character at
        /// different positions compares equal.
        /// </summary>
        public bool Equals(OcrLetter other)
        {
            if (other == null)
            {
                return false;
            }

            if (Confidence != other.Confidence)
            {
                return false;
            }

            if (Letter != other.Letter)
            {
                return false;
            }

            if (Valid != other.Valid)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tab-separated text showing letter, confidence and validity, without the region.
        /// </summary>
        public override string ToString()
        {
            return
                "Letter: " + letter +
                "\tConfidence: " + confidence +
                "\tValid: " + valid;
        }
    }
}
