/*
 * Holds one editable row of an organizational-unit value list as a bindable model: string columns
 * for contact, address, unit, synonym, tax and bank data, plus Id, ClientId and RowState. Each
 * setter raises PropertyChanged through OnPropertyChanged, most of them only when the value
 * actually changes. The organization name given to the constructor picks which of the unit columns
 * 2 to 7 mirrors Number. The Number setter hands its old value to SetOtherFieldsByNumber, which
 * copies the new key into that unit column unless the column already holds a different non-blank
 * value. DisplayText joins Number with Company or Description on each read. Clone and Import copy
 * every value field through the setters, so the Number-before-unit order in both matters.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.ValueListEntities;
using  valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public class CompanyOrganizationalUnitRowModel : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Selects, in SetOtherFieldsByNumber, which unit column follows Number. It is fixed at
        /// construction and passed unchanged to clones. Only the six names in that switch have any
        /// effect.
        /// </summary>
        private readonly string _nameOfOrganizationvalreZa;

        /// <summary>
        /// Takes the organization name and the entity the row belongs to. All string columns and
        /// ClientId start null, Id starts at 0 and RowState at Ok.
        /// </summary>
        public CompanyOrganizationalUnitRowModel(string nameOfOrganizationvalreZa, CompanyOrganizationvalreZaEntityBase entity)
        {
            _nameOfOrganizationvalreZa = nameOfOrganizationvalreZa;
            Entity = entity;
        }

        /// <summary>
        /// Get-only and set once in the constructor. Clone passes this same reference to the copy
        /// instead of a new entity, and Import leaves it untouched.
        /// </summary>
        public CompanyOrganizationvalreZaEntityBase Entity { get; }

        public string NameOfOrganizationvalreZa
        {
            get { return _nameOfOrganizationvalreZa; }
        }

        /// <summary>
        /// Computed anew on every read from the current fields. It raises no PropertyChanged of its
        /// own, so a bound view shows new text only when it reads the property again.
        /// </summary>
        public string DisplayText { get { return CreateDisplayText();} }

        /// <summary>
        /// Prefers Company and falls back to Description only when Company is null or empty, so a
        /// whitespace-only Company still wins over Description.
        /// </summary>
        private string CreateDisplayText()
        {
            var company = !string.IsNullOrEmpty(_company) ? _company : _description;
            // When either part is blank, only the other one appears, because string.Join writes a
            // null element as empty. For example, Number null with Description "Sales" gives
            // "Sales", and Number "100" with both Company and Description null gives "100".
            if (string.IsNullOrWhiteSpace(_number) || string.IsNullOrWhiteSpace(company))
            {
                return string.Join("", new[] { _number, company });    
            }

            // Both parts present: Number "100" with Company "Acme" gives "100, Acme".
            return string.Join(", ", new[] { _number, company });
        }

        /// <summary>
        /// New rows start as Ok; Clone and Import carry the state over to the target row.
        /// </summary>
        private RowState _rowState = RowState.Ok;

        public RowState RowState
        {
            get { return _rowState; }
            set
            {
                // Assigning the current value returns early, so listeners see only real changes;
                // most setters below follow the same guard.
                if (value == _rowState) return;
                _rowState = value;
                OnPropertyChanged();
            }
        }

        private int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                if (value == _id) return;
                _id = value;
                OnPropertyChanged();
            }
        }

        private int? _clientId;
        public int? ClientId
        {
            get { return _clientId; }
            set
            {
                if (value == _clientId) return;
                // -1 is taken as no client and stored as null, so the field never holds -1. Any
                // other value, including null, is stored as given.
                if (value == -1)
                {
                    _clientId = null;
                    OnPropertyChanged();
                }
                else
                {
                    _clientId = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Also the fallback text for DisplayText when Company is null or empty.
        /// </summary>
        private string _description = null;

        public string Description
        {
            get { return _description; }
            set
            {
                // This setter has no equality check, so every assignment, even of the same text,
                // raises PropertyChanged.
                _description = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Column 'Key'.
        /// </summary>
        private string _number;
        /// <summary>
        /// Key column of the row. Changing it can also rewrite one unit column, as done in
        /// SetOtherFieldsByNumber.
        /// </summary>
        public string Number
        {
            get { return _number; }
            set
            {
                if (value == _number) return;
                // The previous key is kept so the helper can tell whether the unit column still
                // mirrored it.
                var oldvalue = _number;
                _number = value;
                OnPropertyChanged();
                // Runs after _number holds the new value and after Number's own notification,
                // because the helper copies _number into the unit column. That copy raises a
                // second PropertyChanged, this time for the unit property.
                SetOtherFieldsByNumber(oldvalue);
            }
        }

        /// <summary>
        /// Keeps the unit column chosen by the organization name in step with Number. The column is
        /// overwritten with the new key when it was blank or still equal to the old key, and left
        /// alone when it holds other non-blank text. Example with name
        /// "CompanyOrganizationvalreZa3" and Number going from "A1" to "B2": unit 3 holding "A1" or
        /// null becomes "B2", while unit 3 holding "X9" stays "X9".
        /// </summary>
        private void SetOtherFieldsByNumber(string oldvalue)
        {
            switch (_nameOfOrganizationvalreZa)
            {
                case "CompanyOrganizationvalreZa2":
                    // A unit value that differs from the old key and is not blank was entered on
                    // its own, so it is kept and the method returns.
                    if (_companyOrganizationalUnit2 != oldvalue && !string.IsNullOrWhiteSpace(_companyOrganizationalUnit2)) return;
                    // Assigns through the property setter so the unit column raises its own change
                    // notification.
                    CompanyOrganizationalUnit2 = _number;
                    break;
                case "CompanyOrganizationvalreZa3":
                    if (_companyOrganizationalUnit3 != oldvalue && !string.IsNullOrWhiteSpace(_companyOrganizationalUnit3)) return;
                    CompanyOrganizationalUnit3 = _number;
                    break;
                case "CompanyOrganizationvalreZa4":
                    if (_companyOrganizationalUnit4 != oldvalue && !string.IsNullOrWhiteSpace(_companyOrganizationalUnit4)) return;
                    CompanyOrganizationalUnit4 = _number;
                    break;
                case "CompanyOrganizationvalreZa5":
                    if (_companyOrganizationalUnit5 != oldvalue && !string.IsNullOrWhiteSpace(_companyOrganizationalUnit5)) return;
                    CompanyOrganizationalUnit5 = _number;
                    break;
                case "CompanyOrganizationvalreZa6":
                    if (_companyOrganizationalUnit6 != oldvalue && !string.IsNullOrWhiteSpace(_companyOrganizationalUnit6)) return;
                    CompanyOrganizationalUnit6 = _number;
                    break;
                case "CompanyOrganizationvalreZa7":
                    if (_companyOrganizationalUnit7 != oldvalue && !string.IsNullOrWhiteSpace(_companyOrganizationalUnit7)) return;
                    CompanyOrganizationalUnit7 = _number;
                    break;
                // Any other organization name, including null, ties no unit column to Number.
                default:
                    break;
            }
        }

        // Additional column 1.
        private string _company = null;
        /// <summary>
        /// First choice for the text that DisplayText places after Number.
        /// </summary>
        public string Company
        {
            get { return _company; }
            set
            {
                if (value == _company) return;
                _company = value;
                OnPropertyChanged();
            }
        }

        // Additional column 2.
        private string _salutation = null;
        public string Salutation
        {
            get { return _salutation; }
            set
            {
                if (value == _salutation) return;
                _salutation = value;
                OnPropertyChanged();
            }
        }

        // Additional column 3
        private string _title = null;
        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title) return;
                _title = value;
                OnPropertyChanged();
            }
        }

        // Additional column 4
        private string _firstName = null;
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (value == _firstName) return;
                _firstName = value;
                OnPropertyChanged();
            }
        }

        // Additional column 5
        private string _surname = null;
        public string Surname
        {
            get { return _surname; }
            set
            {
                if (value == _surname) return;
                _surname = value;
                OnPropertyChanged();
            }
        }

        // Additional column 6.
        private string _street = null;
        public string Street
        {
            get { return _street; }
            set
            {
                if (value == _street) return;
                _street = value;
                OnPropertyChanged();
            }
        }

        // Additional column 7.
        private string _zipcode = null;
        public string Zipcode
        {
            get { return _zipcode; }
            set
            {
                if (value == _zipcode) return;
                _zipcode = value;
                OnPropertyChanged();
            }
        }

        // Additional column 8.
        private string _city = null;
        public string City
        {
            get { return _city; }
            set
            {
                if (value == _city) return;
                _city = value;
                OnPropertyChanged();
            }
        }

        // Additional column 9.
        private string _country = null;
        public string Country
        {
            get { return _country; }
            set
            {
                if (value == _country) return;
                _country = value;
                OnPropertyChanged();
            }
        }

        // Additional column 10.
        private string _email = null;
        public string Email
        {
            get { return _email; }
            set
            {
                if (value == _email) return;
                _email = value;
                OnPropertyChanged();
            }
        }
        // Additional column 11.
        private string _companyOrganizationalUnit2 = null;
        /// <summary>
        /// Unit columns 2 to 7 can be written both by callers and by SetOtherFieldsByNumber; the
        /// organization name decides which of them the Number setter may touch.
        /// </summary>
        public string CompanyOrganizationalUnit2
        {
            get { return _companyOrganizationalUnit2; }
            set
            {
                if (value == _companyOrganizationalUnit2) return;
                _companyOrganizationalUnit2 = value;
                OnPropertyChanged();
            }
        }
        // Additional column 12.
        private string _companyOrganizationalUnit3 = null;
        public string CompanyOrganizationalUnit3
        {
            get { return _companyOrganizationalUnit3; }
            set
            {
                if (value == _companyOrganizationalUnit3) return;
                _companyOrganizationalUnit3 = value;
                OnPropertyChanged();
            }
        }
        // Additional column 13.
        private string _companyOrganizationalUnit4 = null;
        public string CompanyOrganizationalUnit4
        {
            get { return _companyOrganizationalUnit4; }
            set
            {
                if (value == _companyOrganizationalUnit4) return;
                _companyOrganizationalUnit4 = value;
                OnPropertyChanged();
            }
        }
        // Additional column 14.
        private string _companyOrganizationalUnit5 = null;
        public string CompanyOrganizationalUnit5
        {
            get { return _companyOrganizationalUnit5; }
            set
            {
                if (value == _companyOrganizationalUnit5) return;
                _companyOrganizationalUnit5 = value;
                OnPropertyChanged();
            }
        }
        // Additional column 15.
        private string _companyOrganizationalUnit6 = null;
        public string CompanyOrganizationalUnit6
        {
            get { return _companyOrganizationalUnit6; }
            set
            {
                if (value == _companyOrganizationalUnit6) return;
                _companyOrganizationalUnit6 = value;
                OnPropertyChanged();
            }
        }
        // Additional column 16
        private string _companyOrganizationalUnit7 = null;
        public string CompanyOrganizationalUnit7
        {
            get { return _companyOrganizationalUnit7; }
            set
            {
                if (value == _companyOrganizationalUnit7) return;
                _companyOrganizationalUnit7 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The three synonym columns are stored and copied like the other strings; no logic in this
        /// class reads them.
        /// </summary>
        private string _descriptionSynonyms;
        public string DescriptionSynonyms
        {
            get { return _descriptionSynonyms; }
            set
            {
                if (value == _descriptionSynonyms) return;
                _descriptionSynonyms = value;
                OnPropertyChanged();
            }
        }

        private string _companySynonyms;
        public string CompanySynonyms
        {
            get { return _companySynonyms; }
            set
            {
                if (value == _companySynonyms) return;
                _companySynonyms = value;
                OnPropertyChanged();
            }
        }
        private string _streetSynonyms;
        public string StreetSynonyms
        {
            get { return _streetSynonyms; }
            set
            {
                if (value == _streetSynonyms) return;
                _streetSynonyms = value;
                OnPropertyChanged();
            }
        }

        // Additional column 17
        private string _number2 = null;
        public string Number2
        {
            get { return _number2; }
            set
            {
                if (value == _number2) return;
                _number2 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 18
        private string _salesTaxId;
        public string SalesTaxId
        {
            get { return _salesTaxId; }
            set
            {
                if (value == _salesTaxId) return;
                _salesTaxId = value;
                OnPropertyChanged();
            }
        }

        // Additional column 19 
        private string _taxNumber;
        public string TaxNumber
        {
            get { return _taxNumber; }
            set
            {
                if (value == _taxNumber) return;
                _taxNumber = value;
                OnPropertyChanged();
            }
        }

        // Additional column 20
        private string _iban = null;
        public string Iban
        {
            get { return _iban; }
            set
            {
                if (value == _iban) return;
                _iban = value;
                OnPropertyChanged();
            }
        }

        // Additional column 21
        private string _iban2 = null;
        public string Iban2
        {
            get { return _iban2; }
            set
            {
                if (value == _iban2) return;
                _iban2 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 22
        private string _iban3 = null;
        public string Iban3
        {
            get { return _iban3; }
            set
            {
                if (value == _iban3) return;
                _iban3 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 23
        private string _iban4 = null;
        public string Iban4
        {
            get { return _iban4; }
            set
            {
                if (value == _iban4) return;
                _iban4 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 24
        private string _iban5 = null;
        public string Iban5
        {
            get { return _iban5; }
            set
            {
                if (value == _iban5) return;
                _iban5 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 25
        private string _accountNumber;
        public string AccountNumber
        {
            get { return _accountNumber; }
            set
            {
                if (value == _accountNumber) return;
                _accountNumber = value;
                OnPropertyChanged();
            }
        }

        // Additional column 26
        private string _accountNumber2;
        public string AccountNumber2
        {
            get { return _accountNumber2; }
            set
            {
                if (value == _accountNumber2) return;
                _accountNumber2 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 27
        private string _accountNumber3;
        public string AccountNumber3
        {
            get { return _accountNumber3; }
            set
            {
                if (value == _accountNumber3) return;
                _accountNumber3 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 28
        private string _accountNumber4;
        public string AccountNumber4
        {
            get { return _accountNumber4; }
            set
            {
                if (value == _accountNumber4) return;
                _accountNumber4 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 29
        private string _accountNumber5;
        public string AccountNumber5
        {
            get { return _accountNumber5; }
            set
            {
                if (value == _accountNumber5) return;
                _accountNumber5 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 30
        private string _bankCode;
        public string BankCode
        {
            get { return _bankCode; }
            set
            {
                if (value == _bankCode) return;
                _bankCode = value;
                OnPropertyChanged();
            }
        }

        // Additional column 31
        private string _bankCode2;
        public string BankCode2
        {
            get { return _bankCode2; }
            set
            {
                if (value == _bankCode2) return;
                _bankCode2 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 32
        private string _bankCode3;
        public string BankCode3
        {
            get { return _bankCode3; }
            set
            {
                if (value == _bankCode3) return;
                _bankCode3 = value;
                OnPropertyChanged();
            }
        }

        // Additional column 33
        private string _bankCode4;
        public string BankCode4
        {
            get { return _bankCode4; }
            set
            {
                if (value == _bankCode4) return;
                _bankCode4 = value;
                OnPropertyChanged();
            }
        }

        
        // Additional column 34
        private string _bankCode5;
        public string BankCode5
        {
            get { return _bankCode5; }
            set
            {
                if (value == _bankCode5) return;
                _bankCode5 = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Raised by the setters with the property name. It stays null until a listener subscribes,
        /// and the ?. call in OnPropertyChanged allows for that.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so setters call this without
        /// arguments. Being protected virtual lets a derived row react to or change how
        /// notifications are sent.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Typed wrapper over Clone for callers that need the row type without casting.
        /// </summary>
        public CompanyOrganizationalUnitRowModel GetClone()
        {
            return (CompanyOrganizationalUnitRowModel) Clone();
        }

        /// <summary>
        /// Builds the copy through the property setters, so order matters. Number is assigned
        /// before the unit columns: its setter first copies the key into the copy's still-null unit
        /// column, and the later unit assignment puts back the source's own value. Example with
        /// name "...3", source Number "A1" and unit 3 "X9": after Number the copy's unit 3 is "A1",
        /// and after the unit 3 line it is "X9".
        /// </summary>
        public object Clone()
        {
            // The copy gets the same organization name and Entity reference. ClientId needs no
            // remapping because the setter never stores -1. The new row has no listeners yet, so
            // its notifications go nowhere.
            var result = new CompanyOrganizationalUnitRowModel(_nameOfOrganizationvalreZa, Entity)
                             {
                                 Id = _id,
                                 ClientId = _clientId,
                                 Number = _number,
                                 Description = _description,
                                 Company = _company,
                                 Salutation = _salutation,
                                 CompanyOrganizationalUnit2 = _companyOrganizationalUnit2,
                                 CompanyOrganizationalUnit3 = _companyOrganizationalUnit3,
                                 CompanyOrganizationalUnit4 = _companyOrganizationalUnit4,
                                 CompanyOrganizationalUnit5 = _companyOrganizationalUnit5,
                                 CompanyOrganizationalUnit6 = _companyOrganizationalUnit6,
                                 CompanyOrganizationalUnit7 = _companyOrganizationalUnit7,
                                 Email = _email,
                                 Country = _country,
                                 City = _city,
                                 Zipcode = _zipcode,
                                 Street = _street,
                                 Surname = _surname,
                                 FirstName = _firstName,
                                 Title = _title,
                                 StreetSynonyms = _streetSynonyms,
                                 CompanySynonyms = _companySynonyms,
                                 DescriptionSynonyms = _descriptionSynonyms,
                                 RowState = _rowState,
                                 Number2 = _number2,
                                 SalesTaxId = _salesTaxId,
                                 TaxNumber = _taxNumber,
                                 Iban = _iban,
                                 Iban2 = _iban2,
                                 Iban3 = _iban3,
                                 Iban4 = _iban4,
                                 Iban5 = _iban5,
                                 AccountNumber = _accountNumber,
                                 AccountNumber2 = _accountNumber2,
                                 AccountNumber3 = _accountNumber3,
                                 AccountNumber4 = _accountNumber4,
                                 AccountNumber5 = _accountNumber5,
                                 BankCode = _bankCode,
                                 BankCode2 = _bankCode2,
                                 BankCode3 = _bankCode3,
                                 BankCode4 = _bankCode4,
                                 BankCode5 = _bankCode5};
            return result;
        }

        /// <summary>
        /// Overwrites this row's fields with those of model through the setters. Bound views
        /// receive PropertyChanged for each column whose value changes, and always for Description.
        /// The organization name and Entity of this row stay as they were.
        /// </summary>
        public void Import(CompanyOrganizationalUnitRowModel model)
        {
            Id = model._id;
            ClientId = model._clientId;
            RowState = model._rowState;
            // Number comes before the unit columns. If its setter overwrites the mirrored unit
            // column here, the unit assignments that follow restore model's own values.
            Number = model._number;
            Description = model._description;
            Company = model._company;
            Salutation = model._salutation;
            CompanyOrganizationalUnit2 = model._companyOrganizationalUnit2;
            CompanyOrganizationalUnit3 = model._companyOrganizationalUnit3;
            CompanyOrganizationalUnit4 = model._companyOrganizationalUnit4;
            CompanyOrganizationalUnit5 = model._companyOrganizationalUnit5;
            CompanyOrganizationalUnit6 = model._companyOrganizationalUnit6;
            CompanyOrganizationalUnit7 = model._companyOrganizationalUnit7;
            Email = model._email;
            Country = model._country;
            City = model._city;
            Zipcode = model._zipcode;
            Street = model._street;
            Surname = model._surname;
            FirstName = model._firstName;
            Title = model._title;
            StreetSynonyms = model._streetSynonyms;
            CompanySynonyms = model._companySynonyms;
            DescriptionSynonyms = model._descriptionSynonyms;
            Number2 = model._number2;
            SalesTaxId = model._salesTaxId;
            TaxNumber = model._taxNumber;
            Iban = model._iban;
            Iban2 = model._iban2;
            Iban3 = model._iban3;
            Iban4 = model._iban4;
            Iban5 = model._iban5;
            AccountNumber = model._accountNumber;
            AccountNumber2 = model._accountNumber2;
            AccountNumber3 = model._accountNumber3;
            AccountNumber4 = model._accountNumber4;
            AccountNumber5 = model._accountNumber5;
            BankCode = model._bankCode;
            BankCode2 = model._bankCode2;
            BankCode3 = model._bankCode3;
            BankCode4 = model._bankCode4;
            BankCode5 = model._bankCode5;
        }
    }

    /// <summary>
    /// Named list type for binding rows; it declares nothing beyond its SortableBindingList base.
    /// </summary>
    public class CompanyOrganizationalUnitRowModelList : SortableBindingList<CompanyOrganizationalUnitRowModel>
    {
        public CompanyOrganizationalUnitRowModelList()
        { }
    }
}
