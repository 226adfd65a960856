/*
 * Stores per-table column widths as binary-serialized dictionaries in a ColumnWidths folder under
 * the application data path, one .bin file per table name after RemoveSpecialChars, so names that
 * reduce to the same text share a file. Both methods log and swallow errors, and loading yields an
 * empty dictionary when no file exists or reading fails.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using System;
using System.Collections.Generic;
using System.IO;

namespace valreza.CaptureThis.Common.Presentation
{
    public static class TableColumnWidthCacheHelper
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(TableColumnWidthCacheHelper));

        public static void SaveColumnWidths(string tableName, Dictionary<string, int> columnWidths)
        {
            // A null dictionary writes nothing and leaves any earlier file in place.
            if ( columnWidths == null) return;
            
            try
            {
                string folder = CaptureThisPathHelper.GetAppDataPath() + @"\ColumnWidths";
                if ( !Directory.Exists(folder)) {
                    Directory.CreateDirectory(folder);
                }

                string file = folder + @"\" + tableName.RemoveSpecialChars(true) + ".bin";

                BinarySerializer.Serialize(columnWidths, file);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }


        public static Dictionary<string,int> LoadColumnWidths(string tableName)
        {
            try
            {
                string folder = CaptureThisPathHelper.GetAppDataPath() + @"\ColumnWidths";
                string file = folder + @"\" + tableName.RemoveSpecialChars(true) + ".bin";

                if ( File.Exists(file))
                {
                    Dictionary<string,int> columnWidths = BinarySerializer.Deserialize<Dictionary<string, int>>(file);
                    return columnWidths;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            
            // Missing files and failures both land here, so callers get an empty dictionary
            // instead of an exception.
            return new Dictionary<string,int>();
        }

    }
}
