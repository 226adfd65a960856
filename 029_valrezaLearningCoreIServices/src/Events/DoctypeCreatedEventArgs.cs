/*
 * Event data carrying the single doctype that was created; the constructor stores it, and the
 * Doctype setter can replace it.
 */
using System;
using valreza.Learning.Domain.Entities.Doctypes;


namespace valreza.Learning.Core.IServices.Events
{
    public class DoctypeCreatedEventArgs : EventArgs
    {
        private Doctype doctype;

        public Doctype Doctype
        {
            get { return doctype; }
            set { doctype = value; }
        }

        public DoctypeCreatedEventArgs(Doctype doctype)
        {
            this.doctype = doctype;
        }
    }
}
