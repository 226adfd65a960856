/*
 * Builds a RemoteSqlRepository on the given unit of work and sets its difference sync, table
 * naming and timeout options from command line arguments and profile settings, using clientNumber
 * for per-client lookups.
 */
using System;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;

namespace valreza.ImportExport.Import
{

    public class SimpleSQLRepositoryFactory
    {
        public RemoteSqlRepository CreateSimpleSQLRepository(IUnitOfWork uow, Profile profile, string clientNumber = "")
        {
            var r = new RemoteSqlRepository(uow);
            // Get Definitions
            var differenceArgsValue = Environment.GetCommandLineArgs().GetValueForArgument<bool?>(ProfileCustomSettingConstants.MasterDataSync_EnableDifferenceSync, null);

            var useDifferenceSync = false;
            // A command line value wins even when it is an explicit false: an argument of false
            // with a profile setting of true gives false. Without the argument, the client or
            // global profile setting is used, and it defaults to true only where
            // DebugTools.IsDeveloperPC() returns true.
            if (differenceArgsValue != null)
            {
                useDifferenceSync = differenceArgsValue.Value;
            }
            else
            {
                useDifferenceSync = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_EnableDifferenceSync, DebugTools.IsDeveloperPC(), clientNumber);
            }
            r.EnableDifferenceSync = useDifferenceSync;
            // Defaults are a 5-minute offset and an empty table prefix and postfix.
            r.OffsetForDifferenceSyncInMinutes = profile.GetCustomSettingValueByArgumentOrForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_DifferenceSyncOffsetInMinutes, 5, clientNumber);
            r.SourcePrefix = profile.GetCustomSettingValueByArgumentOrForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_TablePrefix, "", clientNumber);
            r.SourcePostfix = profile.GetCustomSettingValueByArgumentOrForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_TablePostfix, "", clientNumber);
            // Read from the global setting only, ignoring clientNumber, with a default of 3600
            // seconds.
            r.CommandTimeoutInSeconds = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_SQL_CommandTimeoutInSeconds, 3600);
            return r;
        }
    }
}
