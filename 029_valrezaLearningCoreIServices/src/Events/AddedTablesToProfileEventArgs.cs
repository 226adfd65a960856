/*
 * Carries to event handlers a profile and the line item tables added to it, storing both
 * references exactly as the constructor receives them.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class AddedTablesToProfileEventArgs : EventArgs
    {
        private List<LineItemTable> tables;
        private Profile profile;
        
        /// <summary>
        /// Returns the caller's list itself, so changes a handler makes are visible to the sender.
        /// </summary>
        public List<LineItemTable> Tables
        {
            get { return tables; }
            set { tables = value; }
        }

        public Profile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        public AddedTablesToProfileEventArgs(List<LineItemTable> tables, Profile profile)
        {
            this.profile = profile;
            this.tables = tables;
        }
    }
}
