using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// This repository is only made for executing non queries on the database. No other use is intended!
    /// Tasks that will be handled using this repository will possibly take a long time.
    /// </summary>
    public interface IDeveloperUtilsRepository : IRepository, IDisposable {
        /// <summary>
        /// Developer-only bulk operations that rewrite large parts of the database. They are not
        /// for normal processing.
        /// </summary>
        void MoveAllDocsToRecognition();
        void ResetLookups();
        /// <summary>
        /// Will set all trained status to false,delete alle fingerprint data,
        /// </summary>
        void ResetTraining();
        void ResetCustomSettings();
        /// <summary>
        /// The flag also resets client assignments when it is true.
        /// </summary>
        void ResetRecognition(bool resetClient);
    }
}
