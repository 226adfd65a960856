/*
 * Event data holding the deleted line item table; the constructor stores the reference, and Table
 * reads or replaces it.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.IServices.Events
{
    public class TableDeletedEventArgs : EventArgs
    {
        private LineItemTable table;

        public LineItemTable Table
        {
            get { return table; }
            set { table = value; }
        }

        public TableDeletedEventArgs(LineItemTable table)
        {
            this.table = table;
        }
    }
}
