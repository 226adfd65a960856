/*
 * Runs SQL against the LookupRule table: it finds the latest change time over all rules, deletes
 * rules in bulk per lookup table, updates priorities and provides a lightweight admin listing. The
 * SQL for each command is adapted by Database.AdjustSqlCommandForOracle and executed through the
 * retrying helpers. The admin listing flows from GetAdminLookupRulesForLookupTable through
 * GetLookupRules, which times the read loop, to CreateFromReader for each row. None of these
 * methods catch exceptions.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.Repositories.Lookup
{
    public class LookupRuleRepository : RepositoryBase, ILookupRuleRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupRuleRepository));

        public LookupRuleRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// By convention, the LastChangedOn of the Parent Entity LookupTable identical with the last changed item of one of its children
        /// </summary>
        public DateTime GetLastChangedOn()
        {
            // MAX over an empty table yields a database NULL, which arrives as DBNull and becomes
            // DateTime.MinValue below. NOLOCK reads without waiting on row locks, so rows being
            // written at the same moment may be seen.
            string sql = "SELECT MAX(LastChangeOn) FROM LookupRule WITH (NOLOCK);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
            {
                var obj = command.ExecuteScalarWithRetry();
                if (obj != null && obj.GetType() != typeof(DBNull))
                {
                    // The cast assumes the provider returns a DateTime for this column.
                    return (DateTime)obj;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns the row count reported by ExecuteNonQueryWithRetry, which is 0 when the lookup
        /// table has no rules.
        /// </summary>
        public int DeleteRulesForLookupTable(int lookupTableId)
        {
            string sql = "DELETE FROM LookupRule WHERE LookupTableId = @idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (IDbCommand command = Statics.GetCommand(sql, DBConnection.Connection))
            {
                var idparam = Database.GetDbParameter("idx", lookupTableId, DBConnection.Connection);
                command.Parameters.Add(idparam);
                return command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Writes only Prio and stamps LastChangeOn with the local current time; other fields of
        /// rule are not written, and an Id that matches no row changes nothing.
        /// </summary>
        public void UpdatePriority(LookupRule rule)
        {
            string sql = "UPDATE LookupRule set Prio = @priox, LastChangeOn=@datex WHERE id = @idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (IDbCommand statement = Statics.GetCommand(sql, DBConnection.Connection))
            {
                var priParam =Database.GetDbParameter("priox", rule.Prio, DBConnection.Connection);
                statement.Parameters.Add(priParam);
                priParam =Database.GetDbParameter("idx", rule.Id, DBConnection.Connection);
                statement.Parameters.Add(priParam);
                priParam =Database.GetDbParameter("datex", DateTime.Now, DBConnection.Connection);
                statement.Parameters.Add(priParam);
                statement.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Reads a reduced column list for the rules of one lookup table; lookupTable must be
        /// non-null because its Id is read for the parameter.
        /// </summary>
        public List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTable(LookupTable lookupTable)
        {
            string sql = "SELECT Id,Name,FullNameForSearch,Status,Prio,ChangedBy,FullNameForDisplay,ShortNameForDisplay FROM LookupRule WITH (NOLOCK) WHERE LookupTableId = @idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (IDbCommand statement = Statics.GetCommand(sql, DBConnection.Connection))
            {
                var paramLookupTableId =Database.GetDbParameter("idx", lookupTable.Id, DBConnection.Connection);
                statement.Parameters.Add(paramLookupTableId);
                using (IDataReader reader = statement.ExecuteReaderWithRetry())
                {
                    var retVal = GetLookupRules(reader);
                    return retVal;
                }
            }
        }

        private List<LookupRuleDummyForAdmin> GetLookupRules(IDataReader reader)
        {
            // The stopwatch spans only the read loop, so the logged time covers reading and
            // mapping rows, not executing the query.
            Stopwatch sw = Stopwatch.StartNew();
            List<LookupRuleDummyForAdmin> output = new List<LookupRuleDummyForAdmin>();

            while (reader.Read())
            {
                LookupRuleDummyForAdmin lookupRule = CreateFromReader(reader);
                output.Add(lookupRule);
            }

            sw.Stop();

            _log.InfoFormatOrConsole($"Load {output.Count} LookupRuleDummyForAdmin in {sw.ElapsedMilliseconds}ms");
            return output;
        }

        private LookupRuleDummyForAdmin CreateFromReader(IDataReader reader)
        {
            LookupRuleDummyForAdmin lookupRule = new LookupRuleDummyForAdmin();

            // Id goes through ToString and int.Parse, so a DBNull Id becomes an empty string and
            // throws FormatException.
            int id = int.Parse(reader["Id"].ToString());
            lookupRule.Id = id;

            int statusAsInt = reader.GetFromReader<int>("Status");
            // The integer status is cast straight to RuleStatus, so a number with no defined
            // member still produces an enum value without error.
            lookupRule.Status = (RuleStatus)statusAsInt;

            lookupRule.Prio = reader.GetFromReader<decimal>("Prio");

            lookupRule.ChangedBy = reader.GetFromReader<string >("ChangedBy");
            lookupRule.FullNameForSearch = reader.GetFromReader<string>("FullNameForSearch");
            lookupRule.FullNameForDisplay = reader.GetFromReader<string>("FullNameForDisplay");
            lookupRule.ShortNameForDisplay = reader.GetFromReader<string>("ShortNameForDisplay");
            return lookupRule;
        }

    }
}
