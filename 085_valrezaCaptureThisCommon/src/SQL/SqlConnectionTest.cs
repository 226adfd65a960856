/*
 * Checks that a database can be reached by opening a fresh connection and running "SELECT 1",
 * repeating until an attempt succeeds or the time limit passes. Each failure is logged as a
 * warning and the next attempt starts at once. When time runs out, the method either throws the
 * last failure or returns false.
 */
using System;
using System.Diagnostics;
using System.Xml.XPath;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Data;

namespace valreza.CaptureThis.Common.SQL
{
    public class SqlConnectionTest
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SqlConnectionTest));

        public bool TestConnection(string connectionString, int maxSeconds = 30, bool throwExOnFail = true)
        {
            // A zero or negative limit becomes one second, so at least one attempt is always made.
            if (!(maxSeconds > 0)) maxSeconds = 1;
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            Exception exception = null;

            // The clock is checked only before an attempt, so an attempt that starts just under
            // the limit can finish after it.
            while (stopWatch.Elapsed.TotalSeconds <= maxSeconds)
            {
                try
                {
                    // open connection:
                    var dbFactory = new DBConnectionFactory().Setup(connectionString);
                    var dbConnection = dbFactory.Create();
                    dbConnection.Open();
                    using (var connection = dbConnection.Connection)
                    {
                        //execute readOnly Command:
                        var sqlCommand = "SELECT 1";
                        using (var cmd = valreza.Data.Statics.GetCommand(sqlCommand, connection))
                        {
                            var result = cmd.ExecuteScalar();
                            // The result is printed only on the machine picked out by
                            // DebugTools.IsCurrentPc; success never depends on the value returned.
                            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Walliser))
                            {
                                Console.WriteLine("TestConnection:" + result?.ToString());
                            }

                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Warn(e.Message);
                    exception = e;
                }
            }

            stopWatch.Stop();
            if (throwExOnFail)
            {
                // The OperationCanceledException is only used when no attempt recorded an
                // exception.
                var e = exception ?? new OperationCanceledException("No Connection to Database possible");
                _log.Error(e.Message);
                throw e;
            }

            return false;
        }
    }
}
