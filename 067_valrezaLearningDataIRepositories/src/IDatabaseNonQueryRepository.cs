using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// This repository is only made for executing non queries on the database. No other use is intended!
    /// Tasks that will be handled using this repository will possibly take a long time.
    /// </summary>
    public interface IDatabaseNonQueryRepository : IRepository, IDisposable {
        /// <summary>
        /// Both methods take raw command text and retry on failure. A command run through them may
        /// therefore execute more than once, so it should be safe to repeat.
        /// </summary>
        int ExecuteNonQueryWithRetry(string commandText);
        object ExecuteScalarWithRetry(string commandText);
    }
}
