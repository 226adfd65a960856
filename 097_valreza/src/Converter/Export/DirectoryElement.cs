/*
 * Wraps another name element and adds an integer Level, so a folder part can be described by any
 * file name element. GetElement passes the package, file and page straight to the wrapped element
 * and returns an empty string when none is set. Clone deep-copies the wrapped element and the
 * counter. CompareTo requires equal base state, equal wrapped elements and equal levels.
 */
#region

using System;
using valreza.Import;
using valreza.Import.Export;

#endregion

namespace valreza.Converter.Export
{
    [Serializable]
    public class DirectoryElement : valreza.Converter.Export.NameElements.ElementBase, IDirectoryElement
    {
        #region Ctors

        public DirectoryElement()
        {
        }

        public DirectoryElement(INameElement element)
        {
            _nameElement = element;
        }

        #endregion

        #region Private

        private INameElement _nameElement;

        #endregion

        #region Properties

        public int Level { get; set; }
        
        public INameElement InternalElement
        {
            get { return _nameElement; }
            set { _nameElement = value; }
        }

        #endregion

        #region Overrides

        public override string GetElement(FilePackage package, PackageFile file, PackageFilePage page)
        {
            if (_nameElement == null) return "";
            return _nameElement.GetElement(package, file, page);
        }

        #endregion

        #region Interface Members

        public override object Clone()
        {
            var ret = new DirectoryElement();
            WriteDataTo(ret);
            return ret;
        }

        /// <summary>
        /// When this instance wraps nothing, the target's wrapped element is left unchanged; a
        /// fresh clone therefore wraps nothing as well.
        /// </summary>
        public void WriteDataTo(DirectoryElement element)
        {
            if (_nameElement != null)
            {
                element._nameElement = (INameElement) _nameElement.Clone();
            }
            element.Level = Level;
            element.UseCounter = UseCounter;
            if (Counter != null) element.Counter = (INameElement)Counter.Clone();
            
        }

        public override string ToString()
        {
            return _nameElement.ToString();
        }

        /// <summary>
        /// The base check guarantees the same runtime type, so the cast is never null. The wrapped
        /// elements are compared with their own CompareTo, so two DirectoryElements wrapping
        /// separators "_" and "-" are unequal.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as DirectoryElement;
            if (_nameElement == null && tmp._nameElement != null) return false;
            if (_nameElement != null && tmp._nameElement == null) return false;

            if (_nameElement != null)
            {
                if (!_nameElement.CompareTo(tmp.InternalElement))
                {
                    return false;
                }
            }

            if (Level != tmp.Level) return false;
            return true;
        }

        #endregion
    }
}
