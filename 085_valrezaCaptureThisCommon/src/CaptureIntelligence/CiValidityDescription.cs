/*
 * Attribute carrying one text, usable on any target by default; ToString returns that text, which
 * may be null.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    public class CiValidityDescription : Attribute
    {
        public string Text { get; set; }

        public CiValidityDescription(string text)
        {
            this.Text = text;
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
