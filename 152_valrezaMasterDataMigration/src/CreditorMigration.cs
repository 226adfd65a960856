/*
 * Overrides SenderMigration's prefix hook for creditors by reading the creditor prefix from the
 * default profile's custom settings.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;

namespace valreza.MasterDataMigration
{
    public class CreditorMigration : SenderMigration
    {
        protected override string GetSenderPrefixToMigrate()
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();
            // "K" is passed as the default value for this setting; the debitor migration uses "D"
            // instead.
            var senderPrefix = defaultProfile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.CREDITOR_PREFIX, "K");

            return senderPrefix;
        }
    }
}
