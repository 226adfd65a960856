/*
 * Runs the CreateGutachterables SQL script from the resources over a connection from the
 * IoC-registered IDBConnectionFactory, opened before the runner is built and closed after the
 * script.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.SQL;
using valreza.Data;
using valreza.Gutachten.Properties;
using Ninject;

namespace valreza.Gutachten.Gutachten.SQL
{
    public class GutachtenUpdater
    {
        public void ExecuteUpdate()
        {
            IDBConnection cnn = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Create();
            cnn.OpenConnection();

            SqlScriptRunner sc = new SqlScriptRunner(cnn.Connection);
            sc.RunScriptFile(Properties.Resources.CreateGutachterables);
            cnn.Close();
        }

    }
}
