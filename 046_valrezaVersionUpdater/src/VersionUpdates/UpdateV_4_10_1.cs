/*
 * Applies the 4.10.1 database step. The override runs one embedded SQL script through the runner
 * inherited from VersionUpdaterBase and then reports success, without using any service from the
 * passed factory.
 */
using System;
using System.Resources;

using Ninject;

using valreza.AF.Core.Services;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;

using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Completion;

using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;


using valreza.Translation.Service;


namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Revision 4.10.1
    /// </summary>
    [Version(4, 10, 1, 0, 0, false, false)]
    [VersionDescription("Performance überarbeitung (StatisticServiceQueue aktualisiert)")]
    public class UpdateV_4_10_1 : VersionUpdaterBase
    {
        /// <summary>
        /// Static logger bound to this updater type and shared by every instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_1));


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The script text comes from the project resources, and anything RunScriptFile throws
            // leaves the method before a result is built.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_10_1);

            // Success is set without inspecting the script run, so the only condition for success
            // is that this line is reached.
            IVersionUpdateResult result = new StandardVersionUpdateResult()
            {
                Success = true
            };


            return result;
        }

        /// <summary>
        /// Module name reported for this updater.
        /// </summary>
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
