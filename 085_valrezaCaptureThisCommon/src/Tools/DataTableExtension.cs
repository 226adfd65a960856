/*
 * Turns ADO.NET data into lists: an IDataReader is loaded into a new DataTable, whose rows or
 * columns are then copied into a List. DataTable.Load reads the reader's current result set to its
 * end, so those rows cannot be read from the reader again afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace valreza.CaptureThis.Common.Tools
{
    public static class DataReaderExtension
    {
        public static List<DataRow> GetDataRows(this IDataReader dataReader)
        {
            var dataTable =  GetDataTable(dataReader);
            var rows = DataTableExtension.GetDataRows(dataTable);
            return rows;
        }

        public static DataTable GetDataTable(this IDataReader dataReader)
        {
            var dataTable = new DataTable();
            dataTable.Load(dataReader);
            return dataTable;
        }
        }


    public static class DataTableExtension
    {
        public static List<DataRow> GetDataRows(this DataTable dataTable)
        {
            var rows = dataTable.Rows.Cast<DataRow>().ToList();
            return rows;
        }

        public static List<DataColumn> GetDataColumns(this DataTable dataTable)
        {
            var rows = dataTable.Columns.Cast<DataColumn>().ToList();
            return rows;
        }
    }
}
