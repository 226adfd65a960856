/*
 * Holds one recognized character with its recognition confidence, plus optional details text and
 * the image region it came from. The constructor sets only the character and confidence, so
 * Details stays null and Region stays an empty Rectangle until they are assigned.
 */
namespace valreza.OcrRecognition
{
    using System.Drawing;

    public class CharConfidencePair
    {
        public CharConfidencePair(char charValue, byte confidence)
        {
            this._char = charValue;
            this._confidence = confidence;
        }

        private char _char;
        /// <summary>
        /// A byte, so any stored confidence lies between 0 and 255.
        /// </summary>
        private byte _confidence;
        private string _details;
        private Rectangle _region;

        public char Char
        {
            get
            {
                return this._char;
            }

            set
            {
                this._char = value;
            }
        }

        public byte Confidence
        {
            get
            {
                return this._confidence;
            }

            set
            {
                this._confidence = value;
            }
        }

        public string Details
        {
            get
            {
                return this._details;
            }
            set
            {
                this._details = value;
            }
        }

        public Rectangle Region
        {
            get
            {
                return this._region;
            }

            set
            {
                this._region = value;
            }
        }

        /// <summary>
        /// Region is left out of the text, and a null Details prints as empty, e.g. "Char: A,
        /// Confidence: 90 Details: ".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Char: {0}, Confidence: {1} Details: {2}", this._char, this._confidence, this._details);
        }
    }
}
