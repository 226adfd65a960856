/*
 * A name element that writes the package's DocumentIndex as text through its ToString; file and
 * page are ignored.
 */
#region

using System;
using valreza.Import.Export;

#endregion

namespace valreza.Converter.Export.NameElements
{
    [Serializable]
    public class DocumentIndexElement : ElementBase
    {
        #region Overrides

        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            return package.DocumentIndex.ToString();
        }

        /// <summary>
        /// Always returns the fixed label. Unlike the other elements, it ignores
        /// ReturnStringForSample and the counter.
        /// </summary>
        public override string ToString()
        {
            return "Stapelindex des Dokuments";
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new DocumentIndexElement();
            WriteDataTo(ret);
            return ret;
        }

        public void WriteDataTo(DocumentIndexElement other)
        {
            other.UseCounter = UseCounter;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        /// <summary>
        /// The element has no state of its own, so equality rests on the base comparison alone.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as DocumentIndexElement;
            return true;
        }
        #endregion
    }
}
