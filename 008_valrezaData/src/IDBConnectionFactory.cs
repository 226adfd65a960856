namespace valreza.Data
{
    public interface IDBConnectionFactory
    {
        bool IsSetup { get; }

        IDBConnectionFactory Setup(string connectionString);

        IDBConnection Create();

        /// <summary>
        /// The connection that Create made last (null before the first).
        /// </summary>
        IDBConnection LastSetupDbConnection { get; }
    }
}
