/*
 * Runs the UpdateV_4_4_7 script, sets Deleted to 0 on every supplier and fingerprint row, then
 * calls the dummy variant checker once for each pairing of an active profile with a supplier.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Training;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 7, 0, 0)]
	[VersionDescription("Supplier Löschen ermöglichen")]
	public class UpdateV_4_4_7 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_7));

		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
			SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_7);
		    // Both resets run after the resource script and cover all rows of their tables.
		    SqlScriptRunner.RunScriptFile($@"UPDATE [dbo].[Suppliers] SET [Deleted] = 0");
            SqlScriptRunner.RunScriptFile($@"UPDATE [dbo].[Fingerprints] SET [Deleted] = 0");

            var profileService = serviceFactory.Get<IProfileService>();
            var profiles = profileService.GetAllActiveProfiles();

            var supplierService = serviceFactory.Get<ISupplierService>();
            var suppliers = supplierService.GetSuppliers();

            var dummyVariantChecker = new DummyVariantChecker();
            // The loop makes profiles × suppliers calls; for example 3 profiles and 200 suppliers
            // give 600 calls. Each call starts with fingerprintId 0, passes no learning file (the
            // cast picks the parameter type for the null) and uses LearnAndContinue; the
            // fingerprintId set by ref is not read afterwards.
            foreach (var profile in profiles)
            {
                foreach (var supplier in suppliers)
                {
                    var fingerprintId = 0;
                    dummyVariantChecker.CheckAndCreateDummyVariant(true, CaptureThis.Common.Training.TrainControlMode.LearnAndContinue, supplier, profile, (Learning.Domain.ValueObjects.Files.LearningFile)null, ref fingerprintId);
                }
            }

			return new StandardVersionUpdateResult() { Success = true };
		}

		public override string Module => "CaptureThis.Core";
	}
}
