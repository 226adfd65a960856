/*
 * Gives a generic view of the connected database: its table names, the first 1000 rows of a named
 * table, or the result of arbitrary command text. GetTablenames returns names in the bracketed
 * form [owner].[name], and GetContentOfTable accepts that form, re-quoting it through
 * QuoteQualifiedName before building its SELECT. Errors are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
    public class ReadDatabaseRepository : RepositoryBase, IReadDatabaseRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReadDatabaseRepository));

        public ReadDatabaseRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }
        
        public List<string> GetTablenames()
        {
            try
            {
                // The unit of work's shared connection is left open after the schema has been
                // read, so later queries can still use it.
                var conn = (DbConnection)DBConnection.Connection;
                {

                    var tablenames = new List<string>();

                    var tables = conn.GetSchema("Tables");
                    // Columns 1 and 2 of each schema row are read by position as owner and name,
                    // so the layout of the provider's Tables collection decides what ends up in
                    // the list.
                    foreach (DataRow row in tables.Rows)
                    {
                        var tableowner = (string) row[1];
                        var tablename = (string)row[2];

                        tablenames.Add("[" + tableowner + "].[" + tablename + "]");
                    }

                    return tablenames;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        
        public DataTable GetContentOfTable(string tableName)
        {
            try
            {
                // A name without [ is treated as one identifier, dots included: dbo.Orders becomes
                // [dbo.Orders], with any ] inside doubled. Any [ marks a possibly qualified
                // bracketed name, which is parsed part by part.
                if (!tableName.Contains("["))
                {
                    tableName = "[" + tableName.Replace("]", "]]") + "]";
                }
                else
                {
                    tableName = QuoteQualifiedName(tableName);
                }
                // TOP 1000 caps the rows loaded into memory, and NOLOCK reads without waiting on
                // writers' locks.
                var query = "SELECT TOP 1000 * FROM " + tableName + " WITH (NOLOCK)";

                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var dt = new DataTable();
                        dt.Load(reader);
                        
                        return dt;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Splits a dotted name into parts, each either bracketed, where ]] stands for one ], or
        /// bare up to the next dot, and then re-brackets every part with ] doubled. For example,
        /// dbo.[Ord]]ers] yields the parts dbo and Ord]ers and returns [dbo].[Ord]]ers]. An
        /// unclosed bracket, or any character other than a dot after a closing bracket, throws an
        /// ArgumentException.
        /// </summary>
        private static string QuoteQualifiedName(string name)
        {
            var parts = new List<string>();
            var i = 0;
            while (true)
            {
                var part = new StringBuilder();
                if (i < name.Length && name[i] == '[')
                {
                    i++;
                    while (true)
                    {
                        if (i >= name.Length)
                            throw new ArgumentException("Invalid table name.", nameof(name));
                        if (name[i] == ']')
                        {
                            if (i + 1 < name.Length && name[i + 1] == ']')
                            {
                                part.Append(']');
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        part.Append(name[i++]);
                    }
                }
                else
                {
                    while (i < name.Length && name[i] != '.')
                        part.Append(name[i++]);
                }

                parts.Add("[" + part.ToString().Replace("]", "]]") + "]");

                // A trailing dot produces one more, empty part, so [a]. becomes [a].[].
                if (i >= name.Length)
                    break;
                if (name[i] != '.')
                    throw new ArgumentException("Invalid table name.", nameof(name));
                i++;
            }

            return string.Join(".", parts);
        }

        /// <summary>
        /// The command text runs as given after the Oracle adjustment, with no parameters added,
        /// and the whole result is loaded into the DataTable.
        /// </summary>
        public DataTable GetContentByQuery(string commandText)
        {
            try
            {
                commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(commandText, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var dt = new DataTable();
                        dt.Load(reader);

                        return dt;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }

}
