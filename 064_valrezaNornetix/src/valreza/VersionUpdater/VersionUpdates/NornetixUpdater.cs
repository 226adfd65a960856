/*
 * Runs the embedded CreateNornetixTables SQL script over a fresh connection at most once per
 * process: the static flag is set only after the script runs without an exception, so a failed run
 * is retried on the next call, and the connection is closed either way.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.SQL;
using valreza.Nornetix.Properties;
using valreza.Data;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    public class NornetixUpdater
    {
        private static bool _createdNornetixTables;
        public void ExecuteUpdate()
        {
            if (_createdNornetixTables) return;
            IDBConnection conn = Kernel.Instance.Get<IDBConnectionFactory>().Create();
            try
            {
                conn.OpenConnection();
                SqlScriptRunner scriptRunner = new SqlScriptRunner(conn.Connection);
                scriptRunner.RunScriptFile(Resources.CreateNornetixTables, false, false);
                _createdNornetixTables = true;
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
