/*
 * Database access contract in the supervisor namespace. It covers connection string setup,
 * connection and transaction handling and direct commands. It also holds a reader inside the
 * implementation that ReadNext advances and the GetFieldValue methods read by column index or
 * name. It repeats ISqlServer except for DataSource and the CheckConnection overload taking a
 * connection and command.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace valreza.Workflow.Core.Supervisor
{
    public interface IDataBaseSource
    {
        string ComponentName { get; }

        string ConnectString { get; }

        bool Initialize(string connStr);

        bool CheckConnection();

        void OpenReader(DbCommand command);

        void CloseReader();

        bool ReadNext();

        DbConnection OpenConnection();

        void CloseConnection(DbConnection connection);

        DbTransaction BeginTransaction(DbConnection connection);

        void CommitTransaction(DbTransaction transaction);

        void RollbackTransaction(DbTransaction transaction);

        int ExecuteCommand(DbCommand command);

        int ExecuteCommand(DbCommand command, DbConnection connection, DbTransaction transaction);

        object ExecuteScalarCommand(DbCommand command);

        object GetFieldValue(int numColumn);

        object GetFieldValue(string strColumnName);

        string GetFieldValueAsString(int numColumn);

        string GetFieldValueAsString(string strColumnName);

        void GetOneRecord(DbCommand command, ref object[] fieldarray);
    }
}
