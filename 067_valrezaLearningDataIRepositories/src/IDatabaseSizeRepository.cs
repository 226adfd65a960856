using System;
using System.Data;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository interface for retrieving database table info
    /// </summary>
    public interface IDatabaseSizeRepository : IRepository, IDisposable {
        /// <summary>
        /// Returns database table information as an untyped DataTable.
        /// </summary>
        DataTable GetContentOfTable();
    }
}
