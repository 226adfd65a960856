/*
 * Event data holding the line item table that was created; the constructor stores it, and the
 * Table property can replace it.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.IServices.Events
{
    public class TableCreatedEventArgs : EventArgs
    {
        private LineItemTable table;

        public LineItemTable Table
        {
            get { return table; }
            set { table = value; }
        }

        public TableCreatedEventArgs(LineItemTable table)
        {
            this.table = table;
        }
    }
}
