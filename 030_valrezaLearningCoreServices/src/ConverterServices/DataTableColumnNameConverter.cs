using System.Collections.Generic;
using System.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Domain.Entities.ValueMapping;

namespace valreza.Learning.Core.Services.ConverterServices
{
    /// <summary>
    /// Renames the columns of an imported table by a value mapping (Context;InputValue;OutputValue),
    /// whose context is the table name: a column named as an input value gets the output value
    /// as its name.
    /// </summary>
    public class DataTableColumnNameConverter : IDataTableColumnNameConverter
    {
        private readonly IValueMappingService _valueMappingService;

        public DataTableColumnNameConverter(IValueMappingService valueMappingService)
        {
            _valueMappingService = valueMappingService;
        }

        /// <summary>
        /// The mapping is read from the file (or found for the table name, see
        /// IValueMappingService.GetAllForContext); without one the table stays as it is.
        /// </summary>
        public DataTable RenameColumns(DataTable dataTable, string mappingFile = null)
        {
            var mapping = _valueMappingService.GetAllForContext(mappingFile, dataTable.TableName);
            return RenameColumns(dataTable, mapping, dataTable.TableName);
        }

        /// <summary>
        /// A column keeps its name when the mapping has none for it or its new name is taken.
        /// </summary>
        public DataTable RenameColumns(DataTable dataTable, IList<ValueMappingEntry> mapping, string context = null)
        {
            context = context ?? dataTable.TableName;
            foreach (DataColumn column in dataTable.Columns)
            {
                string newName = _valueMappingService.GetMappedValue(mapping, context, column.ColumnName);
                if (!string.IsNullOrEmpty(newName) && !dataTable.Columns.Contains(newName))
                    column.ColumnName = newName;
            }
            return dataTable;
        }
    }
}
