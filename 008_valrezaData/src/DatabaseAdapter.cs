namespace valreza.Data
{
    /// <summary>
    /// The database access of one thread: the learning system binds it per thread (028's
    /// RepositoryModule), and the recognition's script configuration (106) holds it.
    /// </summary>
    public interface IDatabaseAdapter
    {
        IDBConnection Connection { get; }
    }

    /// <summary>
    /// Opens its connection from the kernel's connection factory when it is first asked for.
    /// </summary>
    public class DatabaseAdapter : IDatabaseAdapter
    {
        private readonly IDBConnectionFactory _connectionFactory;
        private IDBConnection _connection;

        public DatabaseAdapter(IDBConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
        }

        public IDBConnection Connection
        {
            get { return _connection ?? (_connection = _connectionFactory.Create()); }
        }
    }
}
