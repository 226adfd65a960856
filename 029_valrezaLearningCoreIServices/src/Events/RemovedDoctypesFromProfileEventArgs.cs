/*
 * Carries to event handlers a profile and the list of doctypes removed from it; the constructor
 * keeps both references as passed, and the setters can replace them.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class RemovedDoctypesFromProfileEventArgs : EventArgs
    {
        private List<Doctype> doctypes;
        private Profile profile;

        /// <summary>
        /// Hands out the stored list itself, not a copy.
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

        public RemovedDoctypesFromProfileEventArgs(List<Doctype> doctypes, Profile profile)
        {
            this.doctypes = doctypes;
            this.profile = profile;
        }
    }
}
