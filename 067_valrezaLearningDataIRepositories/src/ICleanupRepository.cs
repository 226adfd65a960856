/*
 * Disposable contract: bool-returning cleanup per archive id, and SQL command execution with a
 * timeout in seconds.
 */
using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface ICleanupRepository : IRepository, IDisposable {
        bool Cleanup(string archiveid);
        void RunSqlCommand(string sqlCommand, int timeoutInSeconds);
    }
}
