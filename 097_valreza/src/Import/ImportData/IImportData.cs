/*
 * Fills a DocumentContainer of index information from package files, with separate methods for
 * ordinary and line-item data.
 */
using System.Collections.Generic;
using valreza.Workflow.Core;

namespace valreza.Import.ImportData
{
    public interface IImportData
    {
        void ImportData(IEnumerable<PackageFile> files, DocumentContainer indexInformations);
        void ImportLineItemData(IEnumerable<PackageFile> files, DocumentContainer indexinformations);
    }
}
