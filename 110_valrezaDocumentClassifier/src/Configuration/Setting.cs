/*
 * Holds one search rule for FuzzyFieldFinder: the match type, the value or pattern to look for,
 * the rectangle to search in and an optional BadRegex that vetoes the rule. ToString gives a short
 * summary for display.
 */
namespace valreza.DocumentClassifier.Configuration
{
    using valreza.AF.Common.Attributes;
    using System;
    using System.Drawing;

    public class Setting
    {
        /// <summary>
        /// New settings default to fuzzy matching.
        /// </summary>
        private SettingType type = SettingType.Fuzzy;

        /// <summary>
        /// FuzzyFieldFinder does not read it for FullPageRegex, which searches the whole page text,
        /// and ToString leaves it out for that type.
        /// </summary>
        private Rectangle region;
        private string value;
        private string badRegex;

        /// <summary>
        /// Example: type Regex, a 15-character value and a set region give "Typ=Regex Wert=", the
        /// first 10 characters of the value with "...", then " Region=definiert".
        /// </summary>
        public override string ToString()
        {
            string set = "Typ=" + this.type.ToString();
            set += " Wert=";
            if (!string.IsNullOrEmpty(this.value))
            {
                if (this.value.Length > 10)
                {
                    set += this.value.Substring(0, 10) + "...";
                }
                else
                {
                    set += this.value;
                }
            }
            else
            {
                set += "Nicht definiert";
            }
            if (this.type != SettingType.FullPageRegex)
            {
                set += " Region=";
                // A region equal to Rectangle.Empty is reported as not defined.
                if (this.region == Rectangle.Empty)
                {
                    set += "Nicht definiert";
                }
                else
                {
                    set += "definiert";
                }
            }
            return set;
        }

        [SerializeToScript()]
        public Rectangle Region
        {
            get { return this.region; }
            set { this.region = value; }
        }

        [SerializeToScript()]
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        [SerializeToScript()]
        public string BadRegex
        {
            get { return this.badRegex; }
            set { this.badRegex = value; }
        }

        [SerializeToScript()]
        public SettingType Type
        {
            get { return this.type; }
            set
            { this.type = value; }
        }
    }
}
