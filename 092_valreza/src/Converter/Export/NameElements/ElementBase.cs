/*
 * Base class for the serializable pieces a name is built from. Each subclass turns a package, file
 * and page into one text fragment through GetElement and supplies its own Clone. Equality and the
 * sample text shown for an element are handled here, and an element may carry a second element as
 * its counter.
 */
#region

using System;
using valreza.Import.Export;

#endregion

namespace valreza.Converter.Export.NameElements
{
    [Serializable]
    public abstract class ElementBase : INameElement
    {
        #region Abstract

        public abstract string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page);
        
        public abstract object Clone();

        #endregion

        #region Virtual

        /// <summary>
        /// The base body does nothing. The subclasses' WriteDataTo methods take their own type, so
        /// they are overloads rather than overrides, and a call with an INameElement argument
        /// reaches this empty body.
        /// </summary>
        public virtual void WriteDataTo(INameElement other)
        {
        }

        /// <summary>
        /// Two elements are equal only when they have the exact same runtime type, both or neither
        /// have a counter, the counters compare equal recursively, and UseCounter matches.
        /// Subclasses rely on the type check before they cast.
        /// </summary>
        public virtual bool CompareTo(INameElement other)
        {
            if (other == null) return false;
            if (other.GetType() != GetType()) return false;
            if (Counter == null && other.Counter != null) return false;
            if (Counter != null && other.Counter == null) return false;
            if (Counter != null)
            {
                if (!Counter.CompareTo(other.Counter)) return false;
            }
            if (UseCounter != other.UseCounter) return false;
            return true;
        }
        #endregion

        #region Properties

        public INameElement Counter { get; set; }

        public bool UseCounter { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// String zur Darstellung von Beispielen.
        /// </summary>
        public string ReturnStringForSample { get; set; }
        public string GetCounterStringForSample()
        {
            if (UseCounter && Counter != null)
            {
                return Counter.ToString();
            }
            return "";
        }
        /// <summary>
        /// Example: sample "X" with UseCounter set and a counter whose text is "Y" gives "XY".
        /// Without a sample the result is empty and the counter is not shown.
        /// </summary>
        public override string ToString()
        {
            var tmp = ReturnStringForSample;
            if (!string.IsNullOrEmpty(tmp))
            {
                return tmp + GetCounterStringForSample();
            }
            return string.Empty;
        }
        #endregion
    }
}
