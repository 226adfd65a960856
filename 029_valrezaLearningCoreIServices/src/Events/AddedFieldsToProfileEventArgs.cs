/*
 * Carries to event handlers a profile and the fields added to it; the constructor stores both
 * references as given, and the setters may replace them.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class AddedFieldsToProfileEventArgs : EventArgs
    {
        private List<Field> field;
        private Profile profile;

        /// <summary>
        /// Backed by the private member named field; it holds the caller's list, not a copy.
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
       
        public AddedFieldsToProfileEventArgs(List<Field> fields, Profile profile)
        {
            this.field = fields;
            this.profile = profile;
        }
    }
}
