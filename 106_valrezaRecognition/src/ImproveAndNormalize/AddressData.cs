/*
 * Serializable containers for one address record. AddressData groups name, id, street, country,
 * zip code, city, VAT id, phone, fax, e-mail, website and tax number as AddressDataField objects,
 * together with a list of BankData entries. BankData pairs a bank code with an account number.
 * Every field starts as a new empty instance, and every Valid flag starts as false.
 * BankImproveresult.Compare sets a BankData's Valid to true once both its values match exactly.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using System;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public class AddressData
    {
        /// <summary>
        /// Starts false; nothing in this class changes it, only callers through the Valid property.
        /// </summary>
        private bool valid = false;
        private AddressDataField name = new AddressDataField();
        private AddressDataField id  = new AddressDataField();
        private AddressDataField street = new AddressDataField();
        private AddressDataField country = new AddressDataField();
                private AddressDataField zipCode = new AddressDataField();
        private AddressDataField city = new AddressDataField();
        private AddressDataField vatId = new AddressDataField();
        private AddressDataField phone = new AddressDataField();
        private AddressDataField fax = new AddressDataField();
        /// <summary>
        /// Starts as an empty list, so a record without bank details has zero entries rather than
        /// null.
        /// </summary>
        private List<BankData> bankDatas = new List<BankData>();
        private AddressDataField eMail = new AddressDataField();
        private AddressDataField website = new AddressDataField();
        private AddressDataField taxNo = new AddressDataField();

        public bool Valid
        {
            set { valid = value; }
            get { return valid; }
        }
        public AddressDataField Name
        {
            set { name = value; }
            get { return name; }
        }
        public AddressDataField Id
        {
            set { id = value; }
            get { return id; }
        }
        public AddressDataField Street
        {
            set { street = value; }
            get { return street ; }
        }
        public AddressDataField Country
        {
            set { country = value; }
            get { return country; }
        }
        public AddressDataField ZipCode
        {
            set { zipCode = value; }
            get { return zipCode; }
        }
        public AddressDataField City
        {
            set { city = value; }
            get { return city; }
        }
        public AddressDataField VatId
        {
            set { vatId = value; }
            get { return vatId; }
        }
        public AddressDataField Phone
        {
            set { phone = value; }
            get { return phone; }
        }
        public AddressDataField Fax
        {
            set { fax = value; }
            get { return fax; }
        }
        /// <summary>
        /// The setter replaces the whole list instead of adding entries to it.
        /// </summary>
        public List<BankData> BankDatas
        {
            set { bankDatas = value; }
            get { return bankDatas; }
        }
        public AddressDataField EMail
        {
            set { eMail = value; }
            get { return eMail; }
        }
        public AddressDataField Website
        {
            set { website = value; }
            get { return website; }
        }
        public AddressDataField TaxNo
        {
            set { taxNo = value; }
            get { return taxNo; }
        }
    }

    /// <summary>
    /// One bank connection of an address, scored against expected values by
    /// BankImproveresult.Compare.
    /// </summary>
    [Serializable]
    public class BankData
    {
        /// <summary>
        /// Starts at 0 and is not derived here; callers assign it.
        /// </summary>
        private int index = 0;
        private bool valid = false;
        /// <summary>
        /// Both values start as empty fields, so their Value is an empty string until it is set.
        /// </summary>
        private AddressDataField bankCode = new AddressDataField();
        private AddressDataField accountNo = new AddressDataField();
        public int Index
        {
            set { index = value; }
            get { return index; }
        }
        public bool Valid
        {
            set { valid = value; }
            get { return valid; }
        }
        public AddressDataField BankCode
        {
            set { bankCode = value; }
            get { return bankCode; }
        }
        public AddressDataField AccountNo
        {
            set { accountNo = value; }
            get { return accountNo; }
        }
    }
}
