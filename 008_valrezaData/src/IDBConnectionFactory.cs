namespace valreza.Data
{
    public interface IDBConnectionFactory
    {
        bool IsSetup { get; }

        IDBConnectionFactory Setup(string connectionString);

        IDBConnection Create();
    }
}
