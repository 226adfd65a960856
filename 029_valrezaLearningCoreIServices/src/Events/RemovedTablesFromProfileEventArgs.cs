/*
 * Event data for line item tables removed from a profile, holding the table list and a Profile
 * value, each behind a read-write property.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Events
{
    public class RemovedTablesFromProfileEventArgs : EventArgs
    {
        private List<LineItemTable> tables;
        private Profile _profile;

        /// <summary>
        /// Returns the list passed to the constructor, shared rather than copied.
        /// </summary>
        public List<LineItemTable> Tables
        {
            get { return tables; }
            set { tables = value; }
        }

        public Profile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        public RemovedTablesFromProfileEventArgs(List<LineItemTable> tables)
        {
            this.tables = tables;
        }
    }
}
