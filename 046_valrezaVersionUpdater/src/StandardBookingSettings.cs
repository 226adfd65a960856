/*
 * Lazily loads a default profile from the profile service resolved through the Ninject kernel,
 * caches it in a field, and lets the setter replace it.
 */
using valreza.VersionUpdater.Standard;
using System.Linq.Expressions;
using valreza.VersionUpdater.Interfaces;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;


namespace valreza.VersionUpdater
{
    public partial class StandardBookingSettings : StandardSettingsBase
    {
        private WriteLog _writeInfoToUi;
        private Profile _defaultProfile;

        public Profile DefaultProfile
        {
            get
            {
                // Null marks the profile as not yet loaded, so if the service returns null, every
                // read queries it again.
                if (_defaultProfile == null)
                {
                    var profileService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IProfileService>();
                    var defaultProfile = profileService.GetDefaultProfile();

                    _defaultProfile = defaultProfile;
                }
                return _defaultProfile;
            }
            // Assigning null clears the cache and forces a fresh lookup on the next read.
            set
            {
                _defaultProfile = value;
            }
        }
    }
}
