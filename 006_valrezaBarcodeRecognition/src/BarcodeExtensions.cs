using System;
using System.Linq;
using valreza.BarcodeRecognition.Profile;

namespace valreza.BarcodeRecognition
{
    /// <summary>
    /// Class collecting some helper methods used throughout the SplitThis successor
    /// </summary>
    public static class BarcodeExtensions
    {
        /// <summary>
        /// returns for Debugging a String which can be used for an advanced SortFunction
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns>Return SortString</returns>
        public static string ToSortString(DateTime dateTime)
        {
            // The quoted separators ignore culture, and the Replace calls then strip them, giving
            // yyyyMMddHHmmss. Milliseconds are appended unpadded, so 7 ms adds one digit and 120
            // ms adds three.
            var sortString = dateTime.ToString("yyyy'/'MM'/'dd''HH':'mm':'ss") + dateTime.Millisecond;
            sortString = sortString.Replace("/", "");
            sortString = sortString.Replace(" ", "");
            sortString = sortString.Replace(":", "");
            return sortString;
        }

        /// <summary>
        /// Returns the foldername of a folderpath
        /// </summary>
        /// <param name="path"></param> 
        /// <returns></returns>
        public static string GetFolderName(string path)
        {
            // Only backslash is treated as a separator. A last segment containing a dot counts as
            // a file name: "in\batch\scan.tif" gives "batch", and "in\batch" also gives "batch". A
            // single segment containing a dot throws, because there is no parent to return.
            var splitPath = path.Split('\\');
            if (splitPath[splitPath.Length - 1].Contains("."))
            {
                return splitPath[splitPath.Length - 2];
            }
            return splitPath[splitPath.Length - 1];
        }

        /// <summary>
        /// Converts a String to a corresponding BarcodeType (default is the type with value 0)
        /// </summary>
        /// <param name="value">string value to be converted</param>
        /// <returns>type of BarcodeType</returns>
        public static BarcodeType ToBarcodeType(this string value)
        {
            // Spaces and hyphens are dropped before comparing, so "Code 128" becomes "code128" and
            // "Code-39" becomes "code39".
            value = value.Replace(" ", "").Replace("-", "").ToLower();
            if (value == "code2/5" || value == "inter2of5")
            {
                return BarcodeType.Code25;
            }
            foreach (BarcodeType barcodeType in Enum.GetValues(typeof(BarcodeType)))
            {
                if (barcodeType.ToString().ToLower() == value)
                {
                    return barcodeType;
                }
            }
            // An unknown name returns the enum member with value 0, which cannot be told apart
            // from a real match of that member.
            return new BarcodeType();
        }

        /// <summary>
        /// The type is the last space-separated word of each found entry. An entry matches if it
        /// contains the list name (ignoring case) or if both names are recognised and map to the
        /// same BarcodeType. An unrecognised name never matches by type. A null array gives
        /// false.
        /// </summary>
        public static bool CheckBarcodeType(string barcodeTypeFromList, string[] barcodesFound)
        {
            if (barcodesFound != null)
            {
                foreach (string foundBarcode in barcodesFound)
                {
                    var split = foundBarcode.Split(' ');
                    var foundType = split[split.Length - 1];

                    if (foundType.ToLower().Contains(barcodeTypeFromList.ToLower()))
                    {
                        return true;
                    }

                    if (ToBarcodeType(barcodeTypeFromList) != 0 &&
                        ToBarcodeType(barcodeTypeFromList) == ToBarcodeType(foundType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
