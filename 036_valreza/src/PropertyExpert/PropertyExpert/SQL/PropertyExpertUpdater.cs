/*
 * Takes the connection factory registered on the kernel, opens a connection and runs the embedded
 * table creation script through SqlScriptRunner, then closes the connection. The connection is
 * opened before the runner receives it.
 */
using valreza.CaptureThis.Common.SQL;
using valreza.Data;
using valreza.AF.Common.IoC_Kernel;
using Ninject;

using valreza.PropertyExpert.Properties;

namespace valreza.PropertyExpert.PropertyExpert.SQL
{
    public class PropertyExpertUpdater
    {
        public void ExecuteUpdate()
        {
            var err = Kernel.Instance.Get<IDBConnectionFactory>();
            IDBConnection _conn = err.Create();
            _conn.OpenConnection();
            
            SqlScriptRunner runner = new SqlScriptRunner(_conn.Connection);
            runner.RunScriptFile(Properties.Resources.CreatePropertyExpertTables);
            _conn.Close();
        }
    }
}
