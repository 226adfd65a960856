/*
 * A name element that yields its separator text, "_" unless set otherwise, regardless of package,
 * file or page. Clone copies the text, the counter flag and a clone of the counter.
 */
#region

using System;
using valreza.Converter.Export.NameElements;

#endregion

namespace valreza.Import.Export.FilenameElements
{
    [Serializable]
    public class SeperatorElement : ElementBase
    {
        #region Properties

        public string Seperator
        {
            get { return _seperator; }
            set { _seperator = value; }
        }
        private string _seperator = "_";


        #endregion

        #region Overrides


        public override string GetElement(FilePackage package, PackageFile file, PackageFilePage page)
        {
            return Seperator;
        }
        #endregion

        #region Public

        public void WriteDataTo(SeperatorElement other)
        {
            other.UseCounter = UseCounter;
            other.Seperator = Seperator;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new SeperatorElement();
            WriteDataTo(ret);
            return ret;
        }

        /// <summary>
        /// Shows " " as "&lt;Leerzeichen&gt;" and a null or empty separator as "&lt;keins&gt;" so
        /// that both stay visible in a list. Unlike the base ToString, this one does not use the
        /// sample text or the counter.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(_seperator))
            {
                if (_seperator == " ")
                {
                    return "<Leerzeichen>";
                }
                else
                {
                    return _seperator;
                }
            }
            else
            {
                return "<keins>";
            }
        }

        /// <summary>
        /// The cast cannot yield null here because the base comparison already requires the same
        /// runtime type. The separator texts are then compared ordinally and case-sensitively.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as SeperatorElement;
            if(tmp._seperator != Seperator)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
