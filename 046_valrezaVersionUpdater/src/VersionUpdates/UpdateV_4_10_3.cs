/*
 * Applies the 4.10.3 step by running one embedded SQL script through the inherited SqlScriptRunner
 * and returning a success result; the factory argument is not used.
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
    /// Revision 4.10.3
    /// </summary>
    [Version(4, 10, 3, 0, 0, false, false)]
    [VersionDescription("Normalisierung")]
    public class UpdateV_4_10_3 : VersionUpdaterBase
    {
        /// <summary>
        /// Static logger shared by all instances of this updater.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_3));


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The resource is named after this version; if RunScriptFile throws, the exception
            // leaves ExecuteUpdate and no result is returned.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_10_3);


            IVersionUpdateResult result = new StandardVersionUpdateResult()
            {
                Success = true
            };

            return result;
        }

        /// <summary>
        /// Returns the same module constant as every other updater in this folder.
        /// </summary>
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
