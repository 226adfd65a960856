/*
 * Plain data holder that pairs a region with a set of allowed characters, optionally with a
 * learning field and an OCR keyword item; it performs no checks.
 */
using valreza.Learning.Domain;
using valreza.Learning.Keyword;
using valreza.AF.Common.PageOcr;
using System.Drawing;

namespace valreza.Recognition.Learning
{
    public class OcrCombination
    {
        private Rectangle region;

        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }
        private char[] validChars;
        public char[] ValidChars {
            get { return validChars; }
            set { validChars = value; }
        }

        private LearningFieldInternal learningField;

        internal LearningFieldInternal LearningField
        {
            get { return learningField; }
            set { learningField = value; }
        }
        private OcrItem keyword;

        internal OcrItem Keyword
        {
            get { return keyword; }
            set { keyword = value; }
        }

        /// <summary>
        /// The array is stored by reference, so later changes the caller makes to it show through
        /// ValidChars.
        /// </summary>
        public OcrCombination(char[] validChars, Rectangle region)
        {
            this.validChars = validChars;
            this.region = region;
        }

        public OcrCombination(char[] validChars, Rectangle region, LearningFieldInternal learningField, OcrItem keyword)
        {
            this.validChars = validChars;
            this.region = region;
            this.keyword = keyword;
            this.learningField = learningField;
        }

        /// <summary>
        /// Leaves the region empty and every reference null until the properties are set.
        /// </summary>
        public OcrCombination()
        {
        }



    }
}
