/*
 * Event data carrying the one doctype that was deleted; the constructor stores it, and the Doctype
 * property can replace it.
 */
using System;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.Learning.Core.IServices.Events
{
    public class DoctypeDeletedEventArgs : EventArgs
    {
        private Doctype doctype;

        public Doctype Doctype
        {
            get { return doctype; }
            set { doctype = value; }
        }

        public DoctypeDeletedEventArgs(Doctype doctype)
        {
            this.doctype = doctype;
        }
    }
}
