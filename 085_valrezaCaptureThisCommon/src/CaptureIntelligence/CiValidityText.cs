/*
 * Same shape as CiValidityDescription: an attribute with one Text that ToString returns unchanged.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    public class CiValidityText : Attribute
    {
        public string Text { get; set; }

        public CiValidityText(string text)
        {
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
