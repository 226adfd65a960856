/*
 * A name element that reuses the name of the package's first file, without its directory and
 * extension; the file and page arguments are ignored.
 */
#region

using System;
using System.IO;
using System.Linq;
using valreza.Import.Export;
using valreza.Converter.Export.NameElements;

#endregion

namespace valreza.Converter.Export.FilenameElements
{
    [Serializable]
    public class OriginalFilenameElement : ElementBase
    {
        #region Overrides

        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            // Example: a first file "C:\scan\doc01.tif" gives "doc01". ElementAt(0) throws when
            // the package has no files, so any package passed here needs at least one.
            return Path.GetFileNameWithoutExtension(package.Files.ElementAt(0).FileName);
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new OriginalFilenameElement();
            WriteDataTo(ret);
            return ret;
        }

        public void WriteDataTo(OriginalFilenameElement other)
        {
            other.UseCounter = UseCounter;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        public override string ToString()
        {
            var tmp = base.ToString();
            if (tmp != "") return tmp;
            return "Original Dateiname";
        }
        /// <summary>
        /// The element holds no state of its own, so equality rests on the base comparison alone.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as OriginalFilenameElement;
            return true;
        }
        #endregion
    }
}
