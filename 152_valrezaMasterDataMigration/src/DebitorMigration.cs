/*
 * Overrides SenderMigration's prefix hook for debitors by reading the debitor prefix from the
 * default profile's custom settings.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;

namespace valreza.MasterDataMigration
{
    public class DebitorMigration : SenderMigration
    {
        protected override string GetSenderPrefixToMigrate()
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();
            // "D" is passed as the default value for this setting; the creditor migration uses "K"
            // instead.
            var senderPrefix = defaultProfile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");

            return senderPrefix;
        }
    }
}
