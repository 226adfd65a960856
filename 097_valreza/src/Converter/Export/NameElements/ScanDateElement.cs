/*
 * A name element that stamps the name with the creation time of the package's first file. It uses
 * the same pattern as DateElement's default, but here the format cannot be changed.
 */
#region

using System;
using System.IO;
using System.Linq;
using valreza.Import.Export;

#endregion

namespace valreza.Converter.Export.NameElements
{
    [Serializable]
    public class ScanDateElement : ElementBase
    {
        #region Overrides

        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            string dateFormat = "yyyyMMdd_HHmmss";
            // Erste Datei des Paketes
            string fileName = package.Files.ElementAt(0).FileName;
            // CreationTime is read from the file system in local time when the name is built, so
            // it reflects the file as it is on disk at that moment. ElementAt(0) throws for a
            // package without files.
            var fi = new FileInfo(fileName);
            return fi.CreationTime.ToString(dateFormat);
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new ScanDateElement();
            WriteDataTo(ret);

            return ret;
        }

        public void WriteDataTo(ScanDateElement other)
        {
            other.UseCounter = UseCounter;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        public override string ToString()
        {
            string s = base.ToString();
            if (s != "") return s;
            return "Scandatum";
        }
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as ScanDateElement;
            return true;
        }
        #endregion
    }
}
