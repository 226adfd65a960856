using System;
using System.Data.SqlClient;
using System.Linq;

namespace valreza.Workflow.Core.Data
{
    /// <summary>
    /// A statement on one table; derived classes set the fields in their constructor and
    /// BuildSqlCommand turns them into a command. The where clause is taken as it is given.
    /// </summary>
    public abstract class SqlStmt
    {
        protected string _table_name;
        protected string[] _field_list;
        protected object[] _value_list;
        protected string _where_clause;

        public abstract SqlCommand BuildSqlCommand();

        protected string WhereText => string.IsNullOrWhiteSpace(_where_clause) ? "" : " WHERE " + _where_clause;
    }

    /// <summary>
    /// _orderby, when set, gives an ORDER BY.
    /// </summary>
    public class SqlStmtSELECT : SqlStmt
    {
        protected string _orderby;

        public override SqlCommand BuildSqlCommand()
        {
            return new SqlCommand("SELECT " + SelectText + OrderByText);
        }

        protected virtual string SelectText => string.Join(",", _field_list) + " FROM " + _table_name + WhereText;

        protected string OrderByText => string.IsNullOrWhiteSpace(_orderby) ? "" : " ORDER BY " + _orderby;
    }

    /// <summary>
    /// A SELECT in SQL Server's dialect: _top_count (when above 0) gives TOP n.
    /// </summary>
    public class SqlStmtSELECTMsSql : SqlStmtSELECT
    {
        protected int _top_count;

        protected override string SelectText => (_top_count > 0 ? "TOP " + _top_count + " " : "") + base.SelectText;
    }

    /// <summary>
    /// The values of _value_list go to the fields of _field_list as parameters @p0, @p1, ...
    /// </summary>
    public class SqlStmtINSERT : SqlStmt
    {
        public override SqlCommand BuildSqlCommand()
        {
            var cmd = new SqlCommand("INSERT INTO " + _table_name + " (" + string.Join(", ", _field_list.Select(f => f.Trim())) + ") VALUES ("
                + string.Join(", ", _field_list.Select((f, i) => "@p" + i)) + ")");
            for (int i = 0; i < _field_list.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, _value_list[i] ?? DBNull.Value);
            return cmd;
        }
    }

    /// <summary>
    /// The values of _value_list go to the fields of _field_list as parameters @p0, @p1, ...
    /// </summary>
    public class SqlStmtUPDATE : SqlStmt
    {
        public override SqlCommand BuildSqlCommand()
        {
            var cmd = new SqlCommand();
            cmd.CommandText = "UPDATE " + _table_name + " SET " + string.Join(", ", _field_list.Select((f, i) => f.Trim() + " = @p" + i)) + WhereText;
            for (int i = 0; i < _field_list.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, _value_list[i] ?? DBNull.Value);
            return cmd;
        }
    }

    public class SqlStmtDELETE : SqlStmt
    {
        public override SqlCommand BuildSqlCommand()
        {
            return new SqlCommand("DELETE FROM " + _table_name + WhereText);
        }
    }
}
