/*
 * Builds a line-item table from the database records whose file-name column matches a document's
 * file name. Columns are first created from the configured columns. The query is then run with the
 * file name as a bound parameter, and each returned record becomes a row with one cell per
 * configured column.
 */
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.Profiles;
using System.Data;
using System.IO;
using LineItemDataRow = valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataRow;

namespace valreza.QualityAssurance.LineItems.Manager
{
    [System.Serializable]
    public class DBTableCreator : ITableCreator
    {
        public LineItemDataTable CreateTable(string tableName, string fileName, LineItemConfig lineItemConfig, SetType type)
        {
            var lineItemDataTable = SetupLineItemDataTable(lineItemConfig);

            // The table name and file-name column are inserted into the SQL text directly, so they
            // come from configuration; only the file name is passed as a parameter.
            var sql = Database.AdjustSqlCommandForOracle(
                $"SELECT * FROM {tableName} WHERE ({lineItemConfig.FileNameColumn} = @value);",
                lineItemConfig.Connection.Connection
            );

            using (IDbCommand command = Statics.GetCommand(sql, lineItemConfig.Connection))
            {
                // Strips the folder and extension, then removes every "_1", so "inv_1.pdf" becomes
                // "inv" and "a_12.tif" becomes "a2".
                var value = Path.GetFileNameWithoutExtension(fileName)
                    .Replace("_1", "");
                var param = Database.GetDbParameter("value", value, lineItemConfig.Connection.Connection);

                command.Parameters.Add(param);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var lineItemDataRow = new LineItemDataRow();
                        lineItemDataTable.Rows.Add(lineItemDataRow);

                        foreach (var configColumn in lineItemConfig.ConfigColumns)
                        {
                            // Reads the value by database column name; a configured name absent
                            // from the result set makes the indexer fail.
                            var columnValue = reader[configColumn.DbColumnName];
                            // Null and DBNull both become an empty string, so every configured
                            // column still gets a cell.
                            var stringValue = columnValue == null || columnValue is System.DBNull
                                ? string.Empty
                                : columnValue.ToString();

                            var dataCell = stringValue.CreateDataCell(
                                1, RecognitionType.Database, RecognitionSource.SenderTraining, "");

                            lineItemDataRow.AddDataCell(configColumn.ColumnName, dataCell, true);
                        }
                    }
                }
            }

            return lineItemDataTable;
        }

        private static LineItemDataTable SetupLineItemDataTable(LineItemConfig lineItemConfig)
        {
            // Columns use ColumnName, the same key cells are added under when rows are filled.
            var lineItemDataTable = new LineItemDataTable();

            foreach (var column in lineItemConfig.ConfigColumns)
            {
                lineItemDataTable.Columns.Add(column.ColumnName);
            }

            return lineItemDataTable;
        }
    }
}
