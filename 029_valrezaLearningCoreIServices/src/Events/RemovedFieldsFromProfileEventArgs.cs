/*
 * Carries a profile and the fields removed from it; the constructor stores both as given, and the
 * setters can still replace them.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class RemovedFieldsFromProfileEventArgs : EventArgs
    {
        private List<Field> field;
        private Profile profile;

        /// <summary>
        /// Exposes the private member named field; the list is shared with the caller, not copied.
        /// </summary>
        public List<Field> Fields
        {
            get { return field; }
            set { field = value; }
        }

        public Profile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        
        public RemovedFieldsFromProfileEventArgs(List<Field> fields, Profile profile)
        {
            this.field = fields;
            this.profile = profile;
        }
    }
}
