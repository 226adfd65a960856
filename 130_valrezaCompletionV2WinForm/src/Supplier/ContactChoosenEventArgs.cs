/*
 * Event data set once in the constructor: a ContactContainer and a StartRecognition flag, exposed
 * through read-only properties so handlers cannot replace either value.
 */
using valreza.Learning.Domain.Entities.Addresses;

namespace valreza.CompletionV2.WinForm.Supplier
{
    public class ContactChoosenEventArgs : System.EventArgs
    {
        private readonly ContactContainer _contactContainer;
        private readonly bool _startRecognition;

        /// <summary>
        /// A null contactContainer is accepted and later returned unchanged.
        /// </summary>
        public ContactChoosenEventArgs(ContactContainer contactContainer, bool startRecognition)
        {
            _contactContainer = contactContainer;
            _startRecognition = startRecognition;
        }

        public ContactContainer ContactContainer => _contactContainer;
        public bool StartRecognition => _startRecognition;
    }
}
