/*
 * Helpers for control names and byte-size text. Next increments the number at the end of a name,
 * and ToTextBox swaps "cbx" for "txt" to get the matching text-box name. ToByteString formats a
 * count in decimal units (1000, not 1024), and FromByteString reads that text back. The
 * DirectoryViewer size-column sort relies on that round trip.
 */
using System;

namespace valreza.SplitThis.Ui
{
    public static class BarcodeExtensions
    {

        #region Methods
        /// <summary>
        /// Bumps the trailing number: "cbx3" becomes "cbx4", "cbx9" becomes "cbx10", "cbx19"
        /// becomes "cbx20". The last character must be a digit.
        /// </summary>
        public static string Next(this string cbx)
        {
            // Counts the trailing digit characters. For "cbx19", TrimEnd leaves "cbx", so digits =
            // 5 - 3 = 2.
            int digits = cbx.Length - cbx.TrimEnd("0123456789".ToCharArray()).Length;
            int iIndex = Convert.ToInt32(cbx.Substring(cbx.Length - digits));
            return cbx.Substring(0, cbx.Length - digits) + (iIndex + 1).ToString();
        }

       

        public static string ToTextBox(this string cbx)
        {
            return cbx.Replace("cbx", "txt");
        }
        public static string ToByteString(long value)
        {
            if (value < 1000)
            {
                // For example, 999 gives "999 Byte" and 1000 moves on to the KB branch.
                return value.ToString() + " Byte";
            }
            else if (value < 1000000)
            {
                // "F" gives two decimals in the current culture, so 1500 becomes "1.50 KB" and
                // 1234 becomes "1.23 KB".
                return ((float)value / (float)1000).ToString("F") + " KB";
            }
            else
                return ((float)value / (float)1000000).ToString("F") + " MB";
        }
        public static long FromByteString(string value)
        {
            if (value.Contains("Byte"))
            {
                // Cuts at the unit's first letter minus one, which drops the space that
                // ToByteString puts before the unit.
                return Convert.ToInt64(value.Substring(0, value.IndexOf("B") - 1));
            }
            else if (value.Contains("KB"))
            {
                return Convert.ToInt64(Convert.ToSingle(value.Substring(0, value.IndexOf("K") - 1)) * 1000);
            }
            else
                return Convert.ToInt64(Convert.ToSingle(value.Substring(0, value.IndexOf("M") - 1)) * 1000000);
        }

        #endregion
    }
}
