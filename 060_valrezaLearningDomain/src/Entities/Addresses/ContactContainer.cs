/*
 * Pairs two external numbers with an Address; the getter creates an Address on first read, even
 * after null was set, so it never returns null.
 */
using System;

namespace valreza.Learning.Domain.Entities.Addresses
{
    [Serializable]
    public class ContactContainer
    {
        private Address _address;

        public string ExternalNumber { get; set; }

        public string ExternalNumber2 { get; set; }

        public Address Address 
        { 
            get
            {
                return _address ?? (_address = new Address());
            }
            set { _address = value; } 
        }
    }
}
