/*
 * Reads and updates rows of numbered value-list tables named Value_{id}. Each row is read into a
 * SimpleValueListDataRow: Id, SupplierId, ClientId, GroupId and IsGroup fill fixed properties, and
 * every other column goes into DynamicColums. ValueN columns are renamed there through a
 * caller-supplied list of column names. Update writes a row back, building the SET text and the
 * parameters from the same DynamicColums keys so that each @Key placeholder has a matching
 * parameter. Both public methods log any exception and rethrow it unchanged.
 */
namespace valreza.Learning.Data.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Text;

    using valreza.Data;
    using valreza.Learning.Data.IRepositories;
    using valreza.Learning.Domain.Entities;
    using valreza.Learning.Domain.Entities.ValuelistRows;

    using valreza.AF.Common.Logging;
    using valreza.AF.Data.UnitOfWork;

    public class CompanyOrganizationvalreZaRepository : RepositoryBase
    {
        /// <summary>
        /// One logger shared by all instances of this repository.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(CompanyOrganizationvalreZaRepository));

        public CompanyOrganizationvalreZaRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public void Update(SimpleValueListDataRow valueListDataRow, int valueListId)
        {
            try
            {
                // The table name is built from the list id, so valueListId 7 targets Value_7.
                var updateString = string.Format(" UPDATE Value_{0} ", valueListId);
                var columnString = CreateUpdateColumnsText(valueListDataRow);

                var whereClause = " WHERE Id = @Id ";
                // The three pieces are joined with line breaks into one statement: UPDATE, then
                // SET, then WHERE.
                var fullString = string.Join(" \r\n", updateString, columnString, whereClause);

                using (var command = fullString.GetCommand(DBConnection))
                {
                    CreateInsertUpdateParams(valueListDataRow, command);
                    command.ExecuteNonQuery();
                    // The row is marked Unchanged only after ExecuteNonQuery returns, so a failed
                    // update leaves its previous state in place.
                    valueListDataRow.RowState = RowState.Unchanged;
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception.Message, exception);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        private string CreateUpdateColumnsText(SimpleValueListDataRow valueListDataRow)
        {
            var columnClausText = new StringBuilder();
            columnClausText.Append(" SET ");
            foreach (var column in valueListDataRow.DynamicColums)
            {
                // Each dynamic key is both the column name and the parameter name, e.g. key Name
                // gives "Name=@Name, ".
                columnClausText.Append(column.Key + "=@" + column.Key + ", ");
            }

            // The fixed columns come last and end without a comma, which closes the list left open
            // by the loop. Dynamic keys {Name, Code} give " SET Name=@Name, Code=@Code, SupplierId
            // = @SupplierId, ...".
            columnClausText.Append("SupplierId = @SupplierId, ClientId = @ClientId, IsGroup = @IsGroup, GroupId = @GroupId ");
            return columnClausText.ToString();
        }

        private void CreateInsertUpdateParams(SimpleValueListDataRow valueListDataRow, IDbCommand command)
        {
            DbParameter parameter;
            // Rows in the Added state get no Id parameter. Other rows need it for the WHERE Id =
            // @Id clause.
            if (!valueListDataRow.RowState.Equals(RowState.Added))
            {
                parameter = Database.GetDbParameter("Id", valueListDataRow.Id, DBConnection.Connection);
                command.Parameters.Add(parameter);
            }

            // A nullable id with no value is sent as DBNull.
            var value = valueListDataRow.ClientId.HasValue ? (object)valueListDataRow.ClientId : Convert.DBNull;
            parameter = Database.GetDbParameter("ClientId", value, DBConnection.Connection);
            command.Parameters.Add(parameter);

            value = valueListDataRow.SupplierId.HasValue ? (object)valueListDataRow.SupplierId : Convert.DBNull;
            parameter = Database.GetDbParameter("SupplierId", value, DBConnection.Connection);
            command.Parameters.Add(parameter);

            value = valueListDataRow.GroupId.HasValue ? (object)valueListDataRow.GroupId : Convert.DBNull;
            parameter = Database.GetDbParameter("GroupId", value, DBConnection.Connection);
            command.Parameters.Add(parameter);

            // IsGroup is not nullable, so it is bound directly.
            value = valueListDataRow.IsGroup;
            parameter = Database.GetDbParameter("IsGroup", value, DBConnection.Connection);
            command.Parameters.Add(parameter);

            foreach (var column in valueListDataRow.DynamicColums)
            {
                // Parameter names here must match the keys used in CreateUpdateColumnsText.
                value = (column.Value == null) ? Convert.DBNull : column.Value;
                parameter = Database.GetDbParameter(column.Key, value, DBConnection.Connection);
                command.Parameters.Add(parameter);
            }
        }

        public IEnumerable<SimpleValueListDataRow> GetAllValueListRows(int valuelistId, IList<string> columnNames, string internalFieldName)
        {
            var result = new List<SimpleValueListDataRow>();
            try
            {
                // SELECT * returns every column, and GetRowFromReader sorts them into fixed and
                // dynamic ones.
                var queryString = string.Format("SELECT * FROM Value_{0}", valuelistId);
                using (var command = queryString.GetCommand(DBConnection))
                {

                    using (var reader = command.ExecuteReader())
                    {
                        // GetRowsFromReader is a lazy iterator, so AddRange must run inside the
                        // reader's using block. Enumerating after the reader is disposed would
                        // fail.
                        result.AddRange(GetRowsFromReader(reader, columnNames, internalFieldName));
                    }
                }

            }
            catch (Exception exception)
            {
                Log.Error(exception.Message, exception);
                throw;
            }
            return result;
        }

        private IEnumerable<SimpleValueListDataRow> GetRowsFromReader(IDataReader reader, IList<string> columnNames, string internalFieldName)
        {
            while (reader.Read())
            {
                yield return GetRowFromReader(reader, columnNames, internalFieldName);
            }
        }

        private SimpleValueListDataRow GetRowFromReader(IDataReader reader, IList<string> columnNames, string internalFieldName)
        {
            var row = new SimpleValueListDataRow(internalFieldName);
            for (var i = 0; i < reader.FieldCount; i++)
            {
                // Column names are compared case-insensitively, so "ID" and "id" both match.
                if (reader.GetName(i).Equals("id", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Id is left at its default when the column is NULL. The same applies to the
                    // other id columns below.
                    if (!reader.IsDBNull(i))
                    {
                        row.Id = reader.GetInt32(i);
                    }
                }
                else if (reader.GetName(i).Equals("SupplierId", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!reader.IsDBNull(i))
                    {
                        row.SupplierId = reader.GetInt32(i);
                    }
                }
                else if (reader.GetName(i).Equals("ClientId", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!reader.IsDBNull(i))
                    {
                        row.ClientId = reader.GetInt32(i);
                    }
                }
                else if (reader.GetName(i).Equals("GroupId", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!reader.IsDBNull(i))
                    {
                        row.GroupId = reader.GetInt32(i);
                    }
                }
                else if (reader.GetName(i).Equals("IsGroup", StringComparison.CurrentCultureIgnoreCase))
                {
                    // IsGroup is read without a NULL check.
                    row.IsGroup = reader.GetBoolean(i);
                }
                else
                {
                    if (reader.GetName(i).StartsWith("Value", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var originalColumnName = reader.GetName(i);
                        // The text after the five-letter "Value" prefix is taken as an index. A
                        // bare "Value" column yields an empty string, which fails to parse.
                        var valueNr = reader.GetName(i).Substring(5);
                        int valueNumber;
                        // When the suffix parses and is below the list length, the column is
                        // renamed. With columnNames ["A","B","C"], Value2 becomes "C". Otherwise
                        // the column keeps its database name, e.g. Value5 stays Value5.
                        if (int.TryParse(valueNr, out valueNumber) && valueNumber < columnNames.Count)
                        {
                            originalColumnName = columnNames[valueNumber];
                        }

                        row.DynamicColums.Add(originalColumnName, DbNull2Null(reader.GetValue(i)));
                    }
                    else
                    {
                        object value = null;
                        if (!reader.IsDBNull(i))
                        {
                            value = reader.GetValue(i);
                        }

                        // Columns that are neither fixed nor ValueN keep their database name, with
                        // NULL stored as null.
                        row.DynamicColums.Add(reader.GetName(i), value);
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Turns DBNull.Value into null and returns any other value as it is.
        /// </summary>
        public Object DbNull2Null(object value)
        {
            if (value.Equals(DBNull.Value))
                return null;
            else
                return value;
        }
    }
}
