/*
 * Event data carrying the document type chosen for a document; the doctype is fixed at
 * construction, since the property has no setter.
 */
using System;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.Learning.Core.IServices.Completion
{
    public class OnDocumentDoctypeChangedEventArgs : EventArgs 
	{
        private readonly Doctype _chosenDoctype;

        public OnDocumentDoctypeChangedEventArgs(Doctype doctype)
        {
            _chosenDoctype = doctype;
        }

        public Doctype ChosenDoctype
        {
            get { return _chosenDoctype; }
        }
    }
}
