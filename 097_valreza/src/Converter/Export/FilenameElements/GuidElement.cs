/*
 * A name element that emits a new random Guid on each call, ignoring package, file and page.
 */
#region

using System;
using valreza.Import.Export;
using valreza.Converter.Export.NameElements;

#endregion

namespace valreza.Converter.Export.FilenameElements
{
    [Serializable]
    public class GuidElement : ElementBase
    {
        #region Overrides

        /// <summary>
        /// Guid.ToString() uses the hyphenated format: 36 characters with lowercase hex digits.
        /// </summary>
        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            return Guid.NewGuid().ToString();
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new GuidElement();
            WriteDataTo(ret);
            return ret;
        }

        public void WriteDataTo(GuidElement other)
        {
            other.UseCounter = UseCounter;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        public override string ToString()
        {
            string s = base.ToString();
            if (s != "") return s;
            return "Guid";
        }

        /// <summary>
        /// The element has no state of its own, so any two GuidElements with equal counter settings
        /// compare equal, even though each call produces a new Guid.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as GuidElement;
            return true;
        }
        #endregion
    }
}
