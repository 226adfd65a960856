namespace valreza.SerializationUpdater
{
    using System.Data;
    using System.Linq;

    /// <summary>
    /// Callers are expected to call Initialize once before the first GetNextTableBatch, and to keep
    /// requesting batches until a null reader marks the end of the data. Each batch's rewritten
    /// entries go back through UpdateSerializationData on a connection passed in by the caller; the
    /// provider holds no connection of its own.
    /// </summary>
    internal interface IDatabaseProvider
    {
        /// <summary>
        /// To prepare the DataProvider to be able to iterate through all of its data.
        /// </summary>
        /// <param name="databaseConnection">The database connection.</param>
        void Initialize(IDbConnection databaseConnection);

        /// <summary>
        /// To read the next entry from the database's record set.
        /// </summary>
        /// <param name="databaseConnection">The database connection.</param>
        /// <param name="tableData">Out parameter to return table data, containing all defined columns.</param>
        /// <returns>Returns a reader on the data, null if there is no more data.</returns>
        IDataReader GetNextTableBatch(IDbConnection databaseConnection, out TableSerializationEntry tableData);

        /// <summary>
        /// To update the database with the given serialization data.
        /// </summary>
        /// <param name="serializationData">The serialization data.</param>
        /// <param name="databaseConnection">The database connection.</param>
        void UpdateSerializationData(DataSerializationEntry serializationData, IDbConnection databaseConnection);
    }
}
