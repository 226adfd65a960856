/*
 * Runs an embedded table-creation SQL script on a connection from the IoC kernel; a static flag
 * makes later calls in the process return at once.
 */
using Ninject;
using valreza.AF.Common;
using valreza.CaptureThis.Common.SQL;
using Drasanor.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    public class DrasanorUpdater
    {
        private static bool _updateExecuted = false;

        public void ExecuteUpdate()
        {
            if (_updateExecuted)
                return;

            var connectionFactory = IoC_Kernel.Kernel.Instance.Get<valreza.Data.IDBConnectionFactory>();
            var connection = connectionFactory.Create();
            connection.OpenConnection();
            var scripter = new SqlScriptRunner(connection.Connection);
            scripter.RunScriptFile(Drasanor.Properties.Resources.CreateDrasanorTables, false, false);
            connection.Close();

            // Set only after success, so a failing run leaves it false and the next call retries.
            _updateExecuted = true;
        }
    }
}
