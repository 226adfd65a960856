/*
 * Wraps a Color so XmlSerializer can store it as two attributes: Web, an HTML colour string, and
 * Alpha, which is written only when the colour is not fully opaque. Implicit conversions let it
 * stand in for Color on properties marked XmlElement(Type = typeof(XmlColor)).
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace valreza.CompletionV2.Common.ConfiguredLayout
{
    public class XmlColor
    {
        private Color color_ = Color.Black;

        public XmlColor() { }
        public XmlColor(Color c) { color_ = c; }

        public Color ToColor() { return color_; }
        public void FromColor(Color c) { color_ = c; }

        public static implicit operator Color(XmlColor x) { return x.ToColor(); }
        public static implicit operator XmlColor(Color c) { return new XmlColor(c); }

        [XmlAttribute]
        public string Web
        {
            get { return System.Drawing.ColorTranslator.ToHtml(color_); }
            // ToHtml carries no alpha, so whenever the current Alpha is not 255 this setter
            // reapplies it to the parsed colour. If parsing throws, the colour becomes black.
            set
            {
                try
                {
                    if (this.Alpha == 255) color_ = System.Drawing.ColorTranslator.FromHtml(value);
                    else color_ = System.Drawing.Color.FromArgb(this.Alpha, System.Drawing.ColorTranslator.FromHtml(value));
                }
                catch (Exception)
                {
                    color_ = System.Drawing.Color.Black;
                }
            }
        }

        [XmlAttribute]
        public byte Alpha
        {
            get { return color_.A; }
            // Changes only the alpha channel and keeps the red, green and blue values.
            set { if (value != color_.A) color_ = Color.FromArgb(value, color_); }
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize methods by naming convention, so Alpha is left out
        /// of the XML when it is 255.
        /// </summary>
        public bool ShouldSerializeAlpha() { return (Alpha < 255); }
    }
}
