/*
 * A name element that formats the current local time with DateFormat. The default format yields
 * year, month and day, an underscore, then 24-hour hours, minutes and seconds. Package, file and
 * page are ignored, so with the default format two calls within the same second give the same
 * text.
 */
#region

using System;
using valreza.Import.Export;
using valreza.Converter.Export.NameElements;

#endregion

namespace valreza.Converter.Export.FilenameElements
{
    [Serializable]
    public class DateElement : ElementBase
    {
        #region Properties

        /// <summary>
        ///     Datumformatierung
        /// </summary>
        public string DateFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }
        private string _dateFormat = "yyyyMMdd_HHmmss";


        #endregion

        #region Overrides

        /// <summary>
        /// DateFormat is passed unchecked to DateTime.ToString, so an invalid format string raises
        /// a FormatException here, not when the format is set.
        /// </summary>
        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            return DateTime.Now.ToString(_dateFormat);
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new DateElement();
            WriteDataTo(ret);
            return ret;
        }

        public void WriteDataTo(DateElement other)
        {
            other.UseCounter = UseCounter;
            other.DateFormat = DateFormat;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        public override string ToString()
        {
            var tmp = base.ToString();
            if (tmp != "") return tmp;
            return "Aktuelles Datum";
        }

        /// <summary>
        /// Two date elements match when their base state and their format strings agree exactly.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as DateElement;
            return tmp.DateFormat == DateFormat;
        }
        #endregion
    }
}
