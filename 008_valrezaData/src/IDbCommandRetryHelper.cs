/*
 * Runs a command's ExecuteNonQuery, ExecuteReader or ExecuteScalar and repeats it after a sleep
 * when a SqlException carries one of the listed error numbers. All three extensions go through
 * Execute, which first records the command text in Statics.LastSqlQuery. Without options,
 * RetryCount sets the total number of attempts and the pause grows with each attempt. With
 * options, MaxRetries + 1 attempts are made, the pause is a fixed RetryMinCooldownInMs, and there
 * is a MaxTimeoutInMS budget. Two further helpers render the parameters as text for logging.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using valreza.AF.Common.Logging;

namespace valreza.Data
{
    /// <summary>
    /// Führt Befehle aus und wiederholt sie, wenn SQL Server einen vorübergehenden Fehler meldet
    /// (Deadlock, Timeout, Verbindungsabbruch).
    /// </summary>
    public static class IDbCommandRetryHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(IDbCommandRetryHelper));

        /// <summary>
        /// Counts attempts in all, not repeats: with 3 the command runs at most three times. It is
        /// static and settable, so a change affects every caller that passes no options.
        /// </summary>
        public static int RetryCount { get; set; } = 3;

        /// <summary>
        /// Base pause for calls without options, multiplied by the attempt number.
        /// </summary>
        public static int RetryDelayMilliseconds { get; set; } = 500;

        // 1205 Deadlock, -2 Timeout, 233/10053/10054/10060/40613 Verbindung unterbrochen
        private static readonly int[] TransientErrorNumbers = { 1205, -2, 233, 10053, 10054, 10060, 40613 };

        public static int ExecuteNonQueryWithRetry(this IDbCommand command, RetryOptions options = null) => Execute(command, c => c.ExecuteNonQuery(), options);

        public static IDataReader ExecuteReaderWithRetry(this IDbCommand command, RetryOptions options = null) => Execute(command, c => c.ExecuteReader(), options);

        public static object ExecuteScalarWithRetry(this IDbCommand command, RetryOptions options = null) => Execute(command, c => c.ExecuteScalar(), options);

        private static T Execute<T>(IDbCommand command, Func<IDbCommand, T> execute, RetryOptions options)
        {
            Statics.LastSqlQuery = command.CommandText;
            // The two sources count differently: MaxRetries 2 gives 3 attempts, while RetryCount 3
            // also gives 3 attempts.
            int attempts = options != null ? options.MaxRetries + 1 : RetryCount;
            var started = DateTime.Now;
            // The loop has no end condition. It leaves only by a return or by an exception the
            // catch filter lets through.
            for (int attempt = 1; ; attempt++)
            {
                // A retry needs all of these: attempts left, a listed error number, no transaction
                // on the command, and, with options, less than MaxTimeoutInMS elapsed since the
                // first try. Any other exception, and the last transient one, propagates
                // unchanged.
                try
                {
                    return execute(command);
                }
                catch (SqlException ex) when (attempt < attempts && TransientErrorNumbers.Contains(ex.Number) && command.Transaction == null
                                              && (options == null || (DateTime.Now - started).TotalMilliseconds < options.MaxTimeoutInMS))
                {
                    _log.WarnFormat("SQL-Fehler {0}, Versuch {1} von {2}: {3}", ex.Number, attempt, attempts, ex.Message);
                    // Blocks the calling thread. With defaults, attempt 1 sleeps 500 ms and
                    // attempt 2 sleeps 1000 ms, then a third failure propagates.
                    Thread.Sleep(options != null ? options.RetryMinCooldownInMs : RetryDelayMilliseconds * attempt);
                }
            }
        }

        /// <summary>
        /// Name, Länge und Wert jedes Parameters, z. B. "@name(5)='Meier'; ".
        /// </summary>
        public static string GetParameterLength(this IDbCommand command)
        {
            var sb = new StringBuilder();
            foreach (IDbDataParameter parameter in command.Parameters)
            {
                // Null and DBNull both yield a null value, which prints as empty with length 0.
                // Other values go through Convert.ToString with the current culture.
                var value = parameter.Value == null || parameter.Value == DBNull.Value ? null : Convert.ToString(parameter.Value);
                // The value is written between quotes as is; quotes inside it are not escaped
                // here.
                sb.AppendFormat("{0}({1})='{2}'; ", parameter.ParameterName, value?.Length ?? 0, value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Der Befehlstext mit den Parameterwerten an Stelle ihrer Namen (zum Nachvollziehen im Log).
        /// </summary>
        public static string GetCommandTextFilledWithParameters(this IDbCommand command)
        {
            // A null CommandText is treated as empty, so the result is then empty.
            var text = command.CommandText ?? string.Empty;
            // Längere Namen zuerst, damit @id10 nicht von @id getroffen wird.
            foreach (IDbDataParameter parameter in command.Parameters.Cast<IDbDataParameter>().OrderByDescending(p => p.ParameterName.Length))
            {
                // Parameter names without a leading @ get one so they match how they appear in the
                // text.
                var name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
                // Strings and DateTimes are quoted with inner quotes doubled, so O'Brien becomes
                // 'O''Brien'. A DateTime uses the current culture, while numbers use the invariant
                // culture and keep a point, as in 1.5.
                var value = parameter.Value == null || parameter.Value == DBNull.Value
                    ? "NULL"
                    : parameter.Value is string || parameter.Value is DateTime ? "'" + Convert.ToString(parameter.Value).Replace("'", "''") + "'" : Convert.ToString(parameter.Value, System.Globalization.CultureInfo.InvariantCulture);
                // String.Replace replaces every occurrence, including inside string literals in
                // the command text.
                text = text.Replace(name, value);
            }
            return text;
        }
    }
}
