using System;

namespace valreza.Learning.Domain.Entities.Addresses.Clients
{
    /// <summary>
    /// A company/organisational unit 
    /// </summary>
    [Serializable]
    public class Client : EntityBase, ICloneable
    {
        /// <summary>
        /// NonClientId and ValbeNorlientId are both -1, so comparing an Id against them cannot tell
        /// the two cases apart.
        /// </summary>
        public static int NonClientId = -1;
        public static int ValbeNorlientId = -1;
        /// <summary>
        /// This shared instance can be changed by any caller, because both the field and its
        /// properties are writable.
        /// </summary>
        public static Client ValbeNorlient = new Client() {Id = ValbeNorlientId, Name = "Global"};

        /// <summary>
        /// CompanyOrganizationvalreZa2Number is not copied to the clone. Name and ExternalNumber
        /// are read through their getters, so the clone gets the values those getters fill in.
        /// </summary>
        public object Clone()
        {
            return new Client()
            {
                Id = Id,
                LastChangeOn = LastChangeOn,
                Name = Name,
                ExternalNumber = ExternalNumber,
                ExternalNumber2 = ExternalNumber2,
                ProfileId = ProfileId,
                AdditionalInformation = AdditionalInformation,
                SynonymesForName = SynonymesForName,
                IsDeleted = IsDeleted,
                IsActive = IsActive
            };
        }

        /// <summary>
        /// This compares values, not references. Reading Name and ExternalNumber on either side can
        /// fill their fallback values into that instance.
        /// </summary>
        public bool ComapreTo(Client other)
        {
            if (other == null)
                return false;

            if (ExternalNumber != other.ExternalNumber)
                return false;

            if (ExternalNumber2 != other.ExternalNumber2)
                return false;

            if (LastChangeOn != other.LastChangeOn)
                return false;

            // IsActive is false for any deleted client, whatever _isActive holds.
            if (IsActive != other.IsActive)
                return false;

            if (IsDeleted != other.IsDeleted)
                return false;

            if (ProfileId != other.ProfileId)
                return false;

            if (Name != other.Name)
                return false;

            if (AdditionalInformation != other.AdditionalInformation)
                return false;

            if (SynonymesForName != other.SynonymesForName)
                return false;

            return true;
        }

        private bool _isActive = true;
        private string _name = string.Empty;
        private string _synonymesForName;
        private bool _isDeleted;
        private string _externalNumber;

        private string _companyOrganizationvalreZa2Number;

        public Client()
        {
            // This only repeats the field initializer of _isActive.
            IsActive = true;
        }

        public override string ToString()
        {
            String ret;
            ret = FullName;
            return ret;
        }

        /// <summary>
        /// Description of the Client/Address.
        /// If <see cref="Name"/> is empty <see cref="ExternalNumber"/> is used.
        /// </summary>
        public string Name
        {
            get
            {
                // The first read of an empty name stores ExternalNumber in _name. After that, a
                // later change to ExternalNumber no longer shows up in Name.
                if (string.IsNullOrWhiteSpace(_name))
                {
                    _name = ExternalNumber;
                }

                return _name;
            }

            set { _name = value; }
        }

        /// <summary>
        /// some text: they interpret it whatever they want.
        /// maybe they enter more than one company name separated by ; or a regular expression like
        /// @"^.*Example.*$" to indicate that the company name can occur on any position
        /// </summary>
        public string SynonymesForName
        {
            get { return _synonymesForName; }
            set { _synonymesForName = value; }
        }

        /// <summary>
        /// Returns <see cref="ExternalNumber"/> or if not set "ID=[<see cref="EntityBase.Id"/>".
        /// </summary>
        public string ExternalNumber
        {
            get
            {
                // With no number set and Id <= 0, this returns the null or blank value that is
                // stored. With Id 42, the getter stores and returns "ID=42".
                if (string.IsNullOrWhiteSpace(_externalNumber))
                {
                    // nur wenn die ID > 0 ist , wurde willkuerlich bestimmt kann geändert werden
                    if (Id > 0)
                    {
                        _externalNumber = "ID=" + Id;
                    }
                }

                return _externalNumber;
            }
            set { _externalNumber = value; }
        }

        /// <summary>
        /// no documentation, don't care for now, not in DB too.
        /// </summary>
        public string ExternalNumber2 { get; set; }

        /// <summary>
        /// This is a ext column in DB to be added.
        /// It represents the office number.
        /// Not to be confused with two numbers of existing clients.
        /// </summary>
        public string CompanyOrganizationvalreZa2Number
        {
            get { return _companyOrganizationvalreZa2Number; }
            set
            {
                _companyOrganizationvalreZa2Number = value;
            }
        }

        /// <summary>
        /// FullName of the Company/Organisational Unit
        /// </summary>
        public string FullName
        {
            get
            {
                // When Name fell back to ExternalNumber the two are equal, so the number is not
                // shown twice. For example, "K1" and "Acme" give "K1 Acme".
                if (ExternalNumber == Name)
                {
                    return ExternalNumber;
                }
                else
                {
                    // Trim removes the leading or trailing space left when one of the two parts is
                    // empty.
                    return string.Format("{0} {1}", ExternalNumber, Name).Trim();
                }
            }
        }

        /// <summary>
        /// whether this <see cref="Client"/> is not deleted and marked as active.
        /// </summary>
        public bool IsActive
        {
            // Setting IsActive to true on a deleted client still reads back as false.
            get { return _isActive && !IsDeleted; }
            set { _isActive = value; }
        }

        /// <summary>
        /// whether this <see cref="Client"/> is marked as such to be inactive/can not be selected for new jobs.
        /// </summary>
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        public int ProfileId { get; set; }

        /// <summary>
        /// used in import/export as page.
        /// </summary>
        public string AdditionalInformation { get; set; }
    }
}
