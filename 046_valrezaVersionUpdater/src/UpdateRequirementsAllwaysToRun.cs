namespace valreza.VersionUpdater
{
    using valreza.AF.Core.Services;
    using valreza.CaptureThis.Common.SQL;
    using valreza.VersionUpdater.Interfaces;
    using valreza.VersionUpdater.Properties;

    public class UpdateRequirementsAllwaysToRun
    {
        /// <summary>
        /// The execute update requirements.
        /// </summary>
        /// <param name="databaseVersion">
        /// The database version.
        /// </param>
        /// <param name="sqlScriptRunner">
        /// The sql script runner.
        /// </param>
        /// <param name="serviceFactory">
        /// The service factory.
        /// </param>
        /// <returns>
        /// The <see cref="IVersionUpdateResult"/>.
        /// </returns>
        public IVersionUpdateResult ExecuteUpdateRequirements(System.Version databaseVersion, SqlScriptRunner sqlScriptRunner, IServiceFactory serviceFactory)
        {
            // System.Version compares components in order, so for example 4.5.9 is below 4.6.0 and
            // both scripts run, while 4.6.2 runs only the second.
            if (databaseVersion < new System.Version(4, 6, 0))
            {
                sqlScriptRunner.RunScriptFile(Resources.UpdateV_4_6_0);
            }

            // The checks are independent and run in ascending order, so a database below 4.6.0
            // gets both scripts in that order.
            if (databaseVersion < new System.Version(4, 6, 3))
            {
                sqlScriptRunner.RunScriptFile(Resources.UpdateV_4_6_3);
            }

            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }
    }
}
