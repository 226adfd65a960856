/*
 * Reads and writes CSV files at a path with a caller-chosen separator char. Value lists use
 * Import, which takes and returns an IValueList for a client id, and Export, which accepts
 * optional column name replacements. Lookup rules of a LookupTable have their own pair. Unlike its
 * neighbours, the interface does not extend IService.
 */
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using System.Collections.Generic;
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices.Lookup
{
    public interface ILookupCsvImportExport
    {
        IValueList Import(string path, char seperator, IValueList valueList, int clientId);
        void Export(string path, char seperator, IValueList valueList, IDictionary<string, string> columnNameReplacements = null);

        List<LookupRule> ImportLookups(string path, LookupTable lookupTable);
        void ExportLookups(string path, List<LookupRule> lookupList, LookupTable lookupTable);
    }
}
