using System.Collections.Generic;
using System.Data;
using valreza.Learning.Domain.Entities.ValueMapping;

namespace valreza.Learning.Core.IServices.Converter
{
    /// <summary>
    /// Converts the column names of a DataTable into readable strings
    /// </summary>
    public interface IDataTableColumnNameConverter
    {
        /// <summary>
        /// One overload takes a mapping file, the other an explicit list of entries with an
        /// optional context.
        /// </summary>
        DataTable RenameColumns(DataTable dataTable, string mappingFile = null); 

        DataTable RenameColumns(DataTable dataTable, IList<ValueMappingEntry> mapping, string context = null);
    }
}
