/*
 * Event data carrying the deleted profile; the constructor stores it, and a read-write Profile
 * property exposes it.
 */
using System;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class ProfileDeletedEventArgs : EventArgs
    {
        private Profile profile;

        public Profile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        public ProfileDeletedEventArgs(Profile profile)
        {
            this.profile = profile;
        }
    }
}
