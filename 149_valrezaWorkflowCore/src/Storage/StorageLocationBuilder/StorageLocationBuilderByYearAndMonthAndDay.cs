/*
 * Places documents under year, month and day folders for the local date at the moment the path is
 * built.
 */
using System;
using System.IO;


namespace valreza.Workflow.Core.Storage.StorageLocationBuilder
{
    /// <summary>
    /// Structure for data
    /// \Archive\2022\06\25
    /// </summary>
    public class StorageLocationBuilderByYearAndMonthAndDay : IStorageLocationBuilder
    {
        public string CreateStoragePathDirectory(DocumentContainer doc)
        {
            var yWithCC = DateTime.Today;
            // D2 pads month and day to two digits; the year keeps all its digits.
            var result = Path.Combine(string.Format("{0:D2}", yWithCC.Year), string.Format("{0:D2}", yWithCC.Month), string.Format("{0:D2}", yWithCC.Day));
            return result;
        }
    }
}
