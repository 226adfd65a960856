/*
 * Carries to event handlers the profile and the list of doctypes added to it; the constructor
 * stores both as given, and either one can be replaced later through its setter.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class AddedDoctypesToProfileEventArgs : EventArgs
    {
        private List<Doctype> doctypes;
        private Profile profile;

        /// <summary>
        /// Returns the caller's list itself, not a copy.
        /// </summary>
        public List<Doctype> Doctypes
        {
            get { return doctypes; }
            set { doctypes = value; }
        }

        public Profile Profile
        {
            get { return profile; }
            set { profile = value; }
        }
        
        public AddedDoctypesToProfileEventArgs(List<Doctype> doctypes, Profile profile)
        {
            this.profile = profile;
            this.doctypes = doctypes;
        }
    }
}
