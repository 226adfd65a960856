/*
 * A name element that emits the first eight characters of a new random Guid on each call, ignoring
 * package, file and page.
 */
#region

using System;
using valreza.Import.Export;
using valreza.Converter.Export.NameElements;

#endregion

namespace valreza.Converter.Export.FilenameElements
{
    [Serializable]
    public class ShortGuidElement : ElementBase
    {
        #region Overrides

        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            // These eight characters are the hex digits before the first hyphen, so only 2^32
            // values are possible. Repeats across many generated names are therefore far more
            // likely than with the full Guid.
            return System.Guid.NewGuid().ToString().Substring(0, 8);
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new ShortGuidElement();
            WriteDataTo(ret);
            return ret;
        }

        public void WriteDataTo(ShortGuidElement other)
        {
            other.UseCounter = UseCounter;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        public override string ToString()
        {
            string s = base.ToString();
            if (s != "") return s;
            return "Short-Guid";
        }

        /// <summary>
        /// The element has no state of its own, so equality rests on the base comparison alone.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as ShortGuidElement;
            return true;
        }
        #endregion
    }
}
