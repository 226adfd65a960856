/*
 * Holds three splitting flags, exposes the split mode derived from two of them, and supports
 * copying and comparing configurations.
 */
using System;

using valreza.Recognition;

namespace valreza.BarcodeRecognition.Profiles
{
    /// <summary>
    /// Konfiguration von Splittern (grungsätzlich)
    /// </summary>
    public class SplitConfiguration : ICloneable
    {
        private bool barcodeFirstPage = true;
        private bool keepBarcodePage = true;
        /// <summary>
        /// appendFiles defaults to false while the two page flags default to true.
        /// </summary>
        private bool appendFiles = false;

        [SerializeToScript()]
        public bool BarcodeFirstPage
        {
            get { return barcodeFirstPage; }
            set { barcodeFirstPage = value; }
        }

        [SerializeToScript()]
        public bool KeepBarcodePage
        {
            get { return keepBarcodePage; }
            set { keepBarcodePage = value; }
        }

        [SerializeToScript()]
        public bool AppendFiles
        {
            set { appendFiles = value; }
            get { return appendFiles; }
        }

        /// <summary>
        /// keepBarcodePage true gives 0 when barcodeFirstPage is true and 1 when it is false;
        /// keepBarcodePage false gives 2 or 3 the same way, so the defaults give 0.
        /// </summary>
        public int SplitMode
        {
            get
            {
                if (keepBarcodePage)
                {
                    if (barcodeFirstPage) return 0;
                    else return 1;
                }
                else
                {
                    if (barcodeFirstPage) return 2;
                    else return 3;
                }
            }
        }

        #region ICloneable Members

        /// <summary>
        /// A new instance with the three flags copied field by field, returned as object as
        /// ICloneable requires.
        /// </summary>
        public object Clone()
        {
            SplitConfiguration clone = new SplitConfiguration();
            clone.barcodeFirstPage = this.barcodeFirstPage;
            clone.keepBarcodePage = this.keepBarcodePage;
            clone.appendFiles = this.appendFiles;
            return clone;
        }

        /// <summary>
        /// Null gives false; otherwise true only when all three flags and the derived mode match.
        /// </summary>
        public bool IsEqual(SplitConfiguration other)
        {
            if (other == null) return false;
            if (this.appendFiles != other.appendFiles) return false;
            if (this.barcodeFirstPage != other.barcodeFirstPage) return false;
            if (this.keepBarcodePage != other.keepBarcodePage) return false;
            if (this.SplitMode != other.SplitMode) return false;
            return true;
        }

        #endregion
    }
}
