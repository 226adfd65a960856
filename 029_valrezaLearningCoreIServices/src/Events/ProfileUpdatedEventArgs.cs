/*
 * Event data pairing an updated profile with a ProfileComparisonResult; the constructor stores
 * both references, and each has a public setter.
 */
using System;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class ProfileUpdatedEventArgs : EventArgs
    {
        private Profile profile;
        private ProfileComparisonResult profileComparisonResult;

        public Profile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        public ProfileComparisonResult ProfileComparisonResult
        {
            get { return profileComparisonResult; }
            set { profileComparisonResult = value; }
        }

        public ProfileUpdatedEventArgs(Profile profile, ProfileComparisonResult comparisonResult)
        {
            this.profile = profile;
            // The constructor parameter is named comparisonResult, so this assignment needs no
            // this prefix, while the profile assignment does because its parameter shadows the
            // field.
            profileComparisonResult = comparisonResult;
        }
    }
}
