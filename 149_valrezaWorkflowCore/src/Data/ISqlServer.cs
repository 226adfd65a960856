/*
 * Database access contract: Initialize takes a connection string, CheckConnection tests it, and
 * commands run either on their own or on a caller's connection and transaction. OpenReader returns
 * nothing, so the current reader lives inside the implementation. ReadNext advances that reader,
 * the GetFieldValue methods read its current row by column index or name, and CloseReader releases
 * it. IDataBaseSource declares nearly the same members.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace valreza.Workflow.Core.Data
{
    public interface ISqlServer
    {
        string ComponentName { get; }

        string DataSource { get; }

        string ConnectString { get; }

        bool CheckConnection();

        bool CheckConnection(DbConnection conn, DbCommand cmd);

        bool Initialize(string connStr);

        void OpenReader(DbCommand command);

        void CloseReader();

        bool ReadNext();

        DbConnection OpenConnection();

        void CloseConnection(DbConnection connection);

        DbTransaction BeginTransaction(DbConnection conn);

        void CommitTransaction(DbTransaction transaction);

        void RollbackTransaction(DbTransaction transaction);

        object ExecuteScalarCommand(DbCommand command);

        int ExecuteCommand(DbCommand command, DbConnection connection, DbTransaction transaction);

        int ExecuteCommand(DbCommand command);

        object GetFieldValue(int numColumn);

        object GetFieldValue(string strColumnName);

        string GetFieldValueAsString(int numColumn);

        string GetFieldValueAsString(string strColumnName);

        void GetOneRecord(DbCommand command, ref object[] fieldarray);
    }
}
