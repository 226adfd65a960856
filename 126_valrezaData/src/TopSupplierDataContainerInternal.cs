/*
 * Holds one supplier's address, identifiers, contact, bank and tax details as plain strings, in a
 * class marked serializable. Every field starts as an empty string, and every property setter
 * turns a null value into an empty string, so getters return "" rather than null after any
 * sequence of sets. IsEmpty reads the backing fields directly and judges emptiness only from the
 * four postal-address fields. No other state is shared and no call order is required.
 */
using System;
using valreza.AF.Common;

namespace valreza.Data
{
    /// <summary>
    /// Runtime serialization works on fields, so the private string fields below are what get
    /// written and read back. Deserialization does not go through the null-to-empty setters.
    /// </summary>
    [Serializable]
    public class TopSupplierDataContainerInternal
    {
        /// <summary>
        /// Returns true only when name, street, zip code and city are all null or empty. Country,
        /// the two ids, and the contact, bank and tax fields are ignored. For example, an object
        /// with only Phone and VatId set still counts as empty, while one with only City set does
        /// not.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(street) 
                && string.IsNullOrEmpty(zipCode) && string.IsNullOrEmpty(city))
            {
                return true;
            }

            return false;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // The value is stored first and then replaced with "" if it was null, so assigning
                // null leaves Name equal to "". Every setter in this class uses the same pattern.
                name = value;
                if (value == null)
                {
                    name = "";
                }
            }
        }

        public string SupplierRefId
        {
            get
            {
                return supplierRefId;

            }
            set
            {
                supplierRefId = value;
                if (value == null)
                {
                    supplierRefId = "";

                }
            }
        }

        public string SupplierId
        {
            get
            {
                return supplierId;

            }
            set
            {
                supplierId = value;
                if (value == null)
                {
                    supplierId = "";

                }
            }
        }

        public string Street
        {
            get
            {
                return street;
            }
            set
            {
                street = value;
                if (value == null)
                {
                    street = "";
                }
            }
        }

        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
                if (value == null)
                {
                    country = "";
                }
            }
        }

        /// <summary>
        /// Backed by the zipCode field, which is the field IsEmpty inspects.
        /// </summary>
        public string Zip
        {
            get
            {
                return zipCode;
            }
            set
            {
                zipCode = value;
                if (value == null)
                {
                    zipCode = "";
                }
            }
        }

        public string City
        {
            get
            {
                return city;
            }
            set
            {
                city = value;
                if (value == null)
                {
                    city = "";
                }
            }
        }

        public string VatId
        {
            get
            {
                return vatId;
            }
            set
            {
                vatId = value;
                if (value == null)
                {
                    vatId = "";
                }
            }
        }

        public string Phone
        {
            get
            {
                return phone;

            }
            set
            {
                phone = value;
                if (value == null)
                {
                    phone = "";
                }
            }
        }

        public string Fax
        {
            get
            {
                return fax;

            }
            set
            {
                fax = value;
                if (value == null)
                {
                    fax = "";
                }
            }
        }

        public string BankCode
        {
            get
            {
                return bankCode;

            }
            set
            {
                bankCode = value;
                if (value == null)
                {
                    bankCode = "";
                }
            }
        }

        public string AccountNo
        {
            get
            {
                return accountNo;

            }
            set
            {
                accountNo = value;
                if (value == null)
                {
                    accountNo = "";
                }
            }
        }

        /// <summary>
        /// Backed by eMail. As with the other properties, no format check is applied, so any
        /// non-null string, including whitespace, is stored as given.
        /// </summary>
        public string Email
        {
            get
            {
                return eMail;

            }
            set
            {
                eMail = value;
                if (value == null)
                {
                    eMail = "";
                }
            }
        }

        public string Website
        {
            get
            {
                return website;

            }
            set
            {
                website = value;
                if (value == null)
                {
                    website = "";
                }
            }
        }

        /// <summary>
        /// TaxNo and VatId use separate fields, so setting one does not change the other.
        /// </summary>
        public string TaxNo
        {
            get
            {
                return taxNo;

            }
            set
            {
                taxNo = value;
                if (value == null)
                {
                    taxNo = "";
                }
            }
        }

        /// <summary>
        /// These initial empty strings mean a newly constructed object reports IsEmpty as true.
        /// Every getter also returns "" before any setter runs.
        /// </summary>
        private string name = "";
        private string supplierRefId = "";
        private string supplierId = "";
        private string street = "";
        private string country = "";
        private string zipCode = "";
        private string city = "";
        private string vatId = "";
        private string phone = "";
        private string fax = "";
        private string bankCode = "";
        private string accountNo = "";
        private string eMail = "";
        private string website = "";
        private string taxNo = "";

    }
}
