/*
 * Event arguments wrapping the SplitThisProfile passed to the constructor, stored as given without
 * any null check.
 */
using System;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.WinForms.SplitThis
{
    public class ProfileDeletedEventArgs : EventArgs
    {
        public SplitThisProfile Profile { get; set; }

        public ProfileDeletedEventArgs(SplitThisProfile profile)
        {
            this.Profile = profile;
        }
    }
}
