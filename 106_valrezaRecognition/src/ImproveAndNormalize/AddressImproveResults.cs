/*
 * Collects one AddressImproveResult per address field plus a list of BankImproveresult entries;
 * each result starts with an empty value and 0 percent. PercentComplete sums the per-field
 * percentages into one score. CompareBankData matches a recognized BankData against the expected
 * bank entries that have not been matched yet.
 */
using System.Collections.Generic;
using System;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    class AddressImproveResults
    {
        private AddressImproveResult id = new AddressImproveResult();
        private AddressImproveResult email = new AddressImproveResult();
        private AddressImproveResult name = new AddressImproveResult();
        private AddressImproveResult street = new AddressImproveResult();
        private AddressImproveResult city= new AddressImproveResult();
        private AddressImproveResult zip = new AddressImproveResult();
        private AddressImproveResult country = new AddressImproveResult();
        private AddressImproveResult phone = new AddressImproveResult();
        private AddressImproveResult fax = new AddressImproveResult();
        private AddressImproveResult web = new AddressImproveResult();
        private AddressImproveResult vatId = new AddressImproveResult();
        private AddressImproveResult taxNo = new AddressImproveResult();

        private List<BankImproveresult> bankDatas = new List<BankImproveresult>();

        /// <summary>
        /// Sums ten fields, leaving out Id, Country and the bank entries. With name, street, city
        /// and zip at 100 and the rest at 0, the result is 400. With all ten at 100 it is 1000, so
        /// the score is not limited to 100.
        /// </summary>
        public int PercentComplete
        {
            get
            {
                return (
                    name.Percent
                    + street.Percent
                    + city.Percent
                    + zip.Percent
                    + phone.Percent
                    + fax.Percent
                    + web.Percent
                    + vatId.Percent
                    + taxNo.Percent
                    + email.Percent);
            }
        }


        public AddressImproveResult Id
        {
            set { id = value; }
            get { return id; }
        }
        public AddressImproveResult Email
        {
            set { email = value; }
            get { return email; }
        }

        public AddressImproveResult Name
        {
            set { name = value; }
            get { return name; }
        }

        public AddressImproveResult Street
        {
            set { street = value; }
            get { return street; }
        }
        public AddressImproveResult City
        {
            set { city = value; }
            get { return city; }
        }
        public AddressImproveResult Zip
        {
            set { zip = value; }
            get { return zip; }
        }
        public AddressImproveResult Country
        {
            set { country = value; }
            get { return country; }
        }
        public AddressImproveResult Phone
        {
            set { phone = value; }
            get { return phone; }
        }
        public AddressImproveResult Fax
        {
            set { fax = value; }
            get { return fax; }
        }
        public AddressImproveResult Website
        {
            set { web = value; }
            get { return web; }
        }
        public AddressImproveResult VatId
        {
            set { vatId = value; }
            get { return vatId; }
        }
        public AddressImproveResult TaxNo
        {
            set { taxNo = value; }
            get { return taxNo; }
        }
        internal List<BankImproveresult> BankDatas
        {
            set { bankDatas = value; }
            get { return bankDatas; }
        }

        /// <summary>
        /// Checks entries in list order and stops at the first unmatched entry whose Compare
        /// succeeds. A successful Compare sets that entry's Found flag, so later BankData objects
        /// skip it and each expected entry is matched at most once. An empty list, or one whose
        /// entries are all found, gives false.
        /// </summary>
        public bool CompareBankData(BankData bankData)
        {
            foreach (BankImproveresult i in bankDatas)
            {
                if (!i.Found)
                {
                    // For each entry with a bank code, Compare resets and rewrites its percentages
                    // even when the match fails. After a failed call, checked entries therefore
                    // hold the scores from this comparison.
                    if (i.Compare(bankData))
                        return true;
                }
            }
            return false;
        }
    }
}
