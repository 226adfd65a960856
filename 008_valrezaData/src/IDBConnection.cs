using System;
using System.Data;

namespace valreza.Data
{
    /// <summary>
    /// A database connection together with its current transaction and the login data it was set up with.
    /// </summary>
    public interface IDBConnection : IDisposable, ICloneable
    {
        IDbConnection Connection { get; }
        IDbTransaction DBTransaction { get; }
        bool IsOpen { get; }
        bool IsDisposed { get; }
        /// <summary>True when no connection is open (also before the first Open).</summary>
        bool IsClosed { get; }
        /// <summary>True while Dispose runs.</summary>
        bool IsDisposing { get; }
        /// <summary>Server and catalog as "server\catalog", e.g. to name a folder per database.</summary>
        string ShortString { get; }
        DateTime LastUsage { get; }

        string Server { get; }
        string Catalog { get; }
        string User { get; }
        string Password { get; }
        bool IntegratedSecurity { get; }
        int Timeout { get; set; }
        string ApplicationName { get; }

        void OpenConnection();
        void Open();
        void Close();
        void Close(bool rollbackTransaction);
        IDbTransaction OpenTransaction();

        string GetConnectionString();

        /// <summary>
        /// True when the other connection has the same connection string.
        /// </summary>
        bool CompareTo(IDBConnection other);
    }
}
