using System.Collections.Concurrent;
using System.Collections.Generic;

namespace valreza.Data
{
    /// <summary>
    /// Keeps the last queries that passed Statics.LastSqlQuery, the oldest dropped first.
    /// </summary>
    public class LastSqlQueryLogger
    {
        private const int MaxQueries = 100;
        private readonly ConcurrentQueue<string> _queries = new ConcurrentQueue<string>();

        public static readonly LastSqlQueryLogger Instance = new LastSqlQueryLogger();

        /// <summary>How many queries are kept.</summary>
        public int QueueLimit { get; set; } = MaxQueries;

        public IEnumerable<string> Queries
        {
            get { return _queries.ToArray(); }
        }

        public void Add(string query)
        {
            _queries.Enqueue(query);
            while (_queries.Count > QueueLimit && _queries.TryDequeue(out _)) { }
        }
    }
}
