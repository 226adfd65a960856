using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository interface for checking how old the data inside the db-tables is.
    /// </summary>
    public interface ILastChangeOnRepository : IRepository {
        /// <summary>
        /// Gets the newest LastChangeOn field on the complete database.
        /// </summary>
        /// <returns></returns>
        DateTime GetLastChangeOn();
        /// <summary>
        /// Gets the newest LastChangeOn field on a given table.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        DateTime GetLastChangeOn(string tableName);

        /// <summary>
        /// Gets the number of rows contained in a database table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        int GetRowCountOf(string tableName);

        /// <summary>
        /// A settable flag, not a lookup: the caller sets it to say whether the tables have a
        /// deleted column.
        /// </summary>
        bool HasDeletedColumn { get; set; }
    }
}
