/*
 * Name element that emits fixed free text, or an underscore when the text is null or empty. Clone
 * copies the text, the counter flag and a cloned counter, and CompareTo adds a text check after
 * the base comparison.
 */
using System;
using valreza.Import;
using valreza.Import.Export;

namespace valreza.Converter.Export.FilenameElements
{
    [Serializable]
    public class TextElement : valreza.Converter.Export.NameElements.ElementBase
    {
        public string Text { get; set; }
        public override string GetElement(FilePackage package, PackageFile file, PackageFilePage page)
        {
            if (String.IsNullOrEmpty(this.Text)) return "_";
            return Text;
        }
        public override Object Clone()
        {
            TextElement ret = new TextElement();
            this.WriteDataTo(ret);

            return ret;
        }
        public void WriteDataTo(TextElement other)
        {
            other.UseCounter = this.UseCounter;
            other.Text = this.Text;
            // The counter is cloned rather than shared, and a null counter leaves the target's
            // existing counter unchanged.
            if (this.Counter != null) other.Counter = (INameElement)this.Counter.Clone();
        }
        public override String ToString()
        {
            string baseString = base.ToString();
            // An empty base string falls back to the label "<Freitext>".
            if (baseString != "") return baseString;
            return "<Freitext>";
        }
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            TextElement otherElement = other as TextElement;
            return this.Text == otherElement.Text;

        }
    }
}
