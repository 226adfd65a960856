/*
 * Holds one postal and contact address with up to five bank-account slots (bank code, account
 * number, IBAN, BIC each), and offers comparison, copying and a clean-up step before storage.
 * CompareTo adds an Id check to CompareData, which compares field by field with ordinal string
 * equality. WriteDataTo copies the data and the Id onto another instance, but not LastChangeOn,
 * which CompareData does check. NormalizeAddressForDatabase trims stray punctuation and whitespace
 * and strips spaces from IBANs and BICs. It then calls AdjustAddress4Database to cut each field to
 * a fixed maximum length. Any exception is logged and swallowed, so an address may be left
 * half-normalized.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Domain.Entities.Addresses
{
	/// <summary>
	/// Marked serializable; with binary serialization each private backing field below is written
	/// as part of an instance.
	/// </summary>
	[Serializable]
	public abstract class AddressBase : EntityBase
	{
		private string _street;
		private string _name;
		private string _zip;
		private string _city;
		private string _vatId;
		private string _taxNo;
		private string _phoneNo;
		private string _faxNo;
		/// <summary>
		/// The numbered bank fields form five parallel slots; nothing in this class requires the
		/// fields of one slot to be filled together.
		/// </summary>
		private string _bankCode;
		private string _bankCode2;
		private string _bankCode3;
		private string _bankCode4;
		private string _bankCode5;
		private string _accountno;
		private string _accountno2;
		private string _accountno3;
		private string _accountno4;
		private string _accountno5;
		private string _iban;
		private string _iban2;
		private string _iban3;
		private string _iban4;
		private string _iban5;
		private string _BIC;
		private string _BIC2;
		private string _BIC3;
		private string _BIC4;
		private string _BIC5;
		private string _houseNo;
		private string _eMail;
		private string _country;

		private string _postBox;

		private string _geo;

		public string Street
		{
			get { return _street; }
			set { _street = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Zip
		{
			get { return _zip; }
			set { _zip = value; }
		}

		public string City
		{
			get { return _city; }
			set { _city = value; }
		}

		public string VatId
		{
			get { return _vatId; }
			set { _vatId = value; }
		}

		public string TaxNo
		{
			get { return _taxNo; }
			set { _taxNo = value; }
		}

		public string PhoneNo
		{
			get { return _phoneNo; }
			set { _phoneNo = value; }
		}

		public string FaxNo
		{
			get { return _faxNo; }
			set { _faxNo = value; }
		}

		public string BankCode
		{
			get { return _bankCode; }
			set { _bankCode = value; }
		}

		public string BankCode2
		{
			get { return _bankCode2; }
			set { _bankCode2 = value; }
		}

		public string BankCode3
		{
			get { return _bankCode3; }
			set { _bankCode3 = value; }
		}

		public string BankCode4
		{
			get { return _bankCode4; }
			set { _bankCode4 = value; }
		}

		public string BankCode5
		{
			get { return _bankCode5; }
			set { _bankCode5 = value; }
		}

		public string Accountno
		{
			get { return _accountno; }
			set { _accountno = value; }
		}

		public string Accountno2
		{
			get { return _accountno2; }
			set { _accountno2 = value; }
		}

		public string Accountno3
		{
			get { return _accountno3; }
			set { _accountno3 = value; }
		}

		public string Accountno4
		{
			get { return _accountno4; }
			set { _accountno4 = value; }
		}

		public string Accountno5
		{
			get { return _accountno5; }
			set { _accountno5 = value; }
		}

        /// <summary>
        /// Iban and Iban1 read and write the same field _iban, so setting either changes both; the
        /// rest of this class still goes through Iban.
        /// </summary>
        [Obsolete("use Iban1")]
		public string Iban
		{
			get { return _iban; }
			set { _iban = value; }
		}

        public string Iban1
        {
            get { return _iban; }
            set { _iban = value; }
        }
		public string Iban2
		{
			get { return _iban2; }
			set { _iban2 = value; }
		}

		public string Iban3
		{
			get { return _iban3; }
			set { _iban3 = value; }
		}

		public string Iban4
		{
			get { return _iban4; }
			set { _iban4 = value; }
		}

		public string Iban5
		{
			get { return _iban5; }
			set { _iban5 = value; }
		}

		public string BIC
		{
			get { return _BIC; }
			set { _BIC = value; }
		}

		public string BIC2
		{
			get { return _BIC2; }
			set { _BIC2 = value; }
		}

		public string BIC3
		{
			get { return _BIC3; }
			set { _BIC3 = value; }
		}

		public string BIC4
		{
			get { return _BIC4; }
			set { _BIC4 = value; }
		}

		public string BIC5
		{
			get { return _BIC5; }
			set { _BIC5 = value; }
		}

		public string HouseNo
		{
			get { return _houseNo; }
			set { _houseNo = value; }
		}

		public string EMail
		{
			get { return _eMail; }
			set { _eMail = value; }
		}

		public string Country
		{
			get { return _country; }
			set { _country = value; }
		}

		public string PostBox
		{
			get { return _postBox; }
			set { _postBox = value; }
		}

		public string Geo
		{
			get { return _geo; }
			set { _geo = value; }
		}

		/// <summary>
		/// Returns true only if other is non-null, has the same Id, and CompareData finds every
		/// data field equal.
		/// </summary>
		public bool CompareTo(AddressBase other)
		{
			if (other == null) return false;
			if (!(Id == other.Id)) return false;
			if (!CompareData(other)) return false;
			return true;
		}

		/// <summary>
		/// Stops at the first differing field. Strings use ==, which is ordinal and case-sensitive,
		/// so "Berlin" and "berlin" differ, as do null and "" for every field except e-mail.
		/// LastChangeOn is compared too, so a target filled by WriteDataTo matches only if its
		/// LastChangeOn already equals this one's.
		/// </summary>
		public bool CompareData(AddressBase other)
		{
			if (other == null) return false;
			if (Accountno != other.Accountno) return false;
			if (Accountno2 != other.Accountno2) return false;
			if (Accountno3 != other.Accountno3) return false;
			if (Accountno4 != other.Accountno4) return false;
			if (Accountno5 != other.Accountno5) return false;
			if (BankCode != other.BankCode) return false;
			if (BankCode2 != other.BankCode2) return false;
			if (BankCode3 != other.BankCode3) return false;
			if (BankCode4 != other.BankCode4) return false;
			if (BankCode5 != other.BankCode5) return false;
			if (City != other.City) return false;
			if (FaxNo != other.FaxNo) return false;
			if (Iban != other.Iban) return false;
			if (Iban2 != other.Iban2) return false;
			if (Iban3 != other.Iban3) return false;
			if (Iban4 != other.Iban4) return false;
			if (Iban5 != other.Iban5) return false;
			if (BIC != other.BIC) return false;
			if (BIC2 != other.BIC2) return false;
			if (BIC3 != other.BIC3) return false;
			if (BIC4 != other.BIC4) return false;
			if (BIC5 != other.BIC5) return false;
			if (LastChangeOn != other.LastChangeOn) return false;
			if (Name != other.Name) return false;
			if (PhoneNo != other.PhoneNo) return false;
			if (Street != other.Street) return false;
			if (TaxNo != other.TaxNo) return false;
			if (VatId != other.VatId) return false;
			if (Zip != other.Zip) return false;
			// E-mail alone treats null and empty as equal: for null versus "" the values differ,
			// but both are null-or-empty, so the condition is false and the comparison goes on.
			if (_eMail != other._eMail && (!string.IsNullOrEmpty(_eMail) || !string.IsNullOrEmpty(other._eMail))) return false;
			if (_country != other._country) return false;
			if (_houseNo != other._houseNo) return false;
			if (_postBox != other._postBox) return false;
			if (_geo != other._geo) return false;

			return true;
		}

		/// <summary>
		/// Copies every data property and the Id onto ret, overwriting its values; LastChangeOn is
		/// not copied. The copied strings are immutable, so a later change on one instance does not
		/// show in the other.
		/// </summary>
		public void WriteDataTo(AddressBase ret)
		{
			// A null target fails before any property is written, so ret is never partly filled.
			if (ret == null) throw new ArgumentNullException("ret");
			ret.City = City;
			ret.Name = Name;
			ret.Street = Street;
			ret.TaxNo = TaxNo;
			ret.VatId = VatId;
			ret.Zip = Zip;
			ret.PhoneNo = PhoneNo;
			ret.FaxNo = FaxNo;
			ret.EMail = EMail;
			ret.HouseNo = HouseNo;
			ret.Id = Id;
			ret.Accountno = Accountno;
			ret.Accountno2 = Accountno2;
			ret.Accountno3 = Accountno3;
			ret.Accountno4 = Accountno4;
			ret.Accountno5 = Accountno5;
			ret.BankCode = BankCode;
			ret.BankCode2 = BankCode2;
			ret.BankCode3 = BankCode3;
			ret.BankCode4 = BankCode4;
			ret.BankCode5 = BankCode5;
			// Writing Iban sets the shared _iban field, so Iban1 is carried over with it.
			ret.Iban = Iban;
			ret.Iban2 = Iban2;
			ret.Iban3 = Iban3;
			ret.Iban4 = Iban4;
			ret.Iban5 = Iban5;
			ret.BIC = BIC;
			ret.BIC2 = BIC2;
			ret.BIC3 = BIC3;
			ret.BIC4 = BIC4;
			ret.BIC5 = BIC5;
			ret.Country = Country;
			ret.PostBox = PostBox;
			ret.Geo = Geo;
		}

		/// <summary>
		/// Each step is guarded only by a null check, and a null value stays null. PhoneNo, FaxNo,
		/// EMail and Geo are not trimmed but are still truncated afterwards; HouseNo, Country and
		/// PostBox are left untouched.
		/// </summary>
		public void NormalizeAddressForDatabase(ILog log)
		{
			try
			{
				// Trim removes these characters only at the ends: the value ' ;Main St, ' with a
				// trailing tab becomes 'Main St', while inner commas and spaces stay.
				char[] badCharsToTrim = { ',', ' ', ';', ':', '"', '\'', Convert.ToChar("\n"), Convert.ToChar("\t"), Convert.ToChar("\r") };
				if (Name != null) Name = Name.Trim(badCharsToTrim);
				if (Street != null)
				{
					Street = Street.Trim(badCharsToTrim);
					// A single character left after trimming is dropped: " A, " trims to "A" and
					// becomes empty, while "A1" is kept.
					if (Street.Length == 1) Street = string.Empty;
				}

				if (Zip != null) Zip = Zip.Trim(badCharsToTrim);
				if (City != null) City = City.Trim(badCharsToTrim);
				// IBANs and BICs also lose their inner spaces before trimming, so "AB12 3456 ,"
				// becomes "AB123456"; account numbers and bank codes keep their inner spaces.
				if (Iban != null) Iban = Iban.Replace(" ", "").Trim(badCharsToTrim);
				if (Iban2 != null) Iban2 = Iban2.Replace(" ", "").Trim(badCharsToTrim);
				if (Iban3 != null) Iban3 = Iban3.Replace(" ", "").Trim(badCharsToTrim);
				if (Iban4 != null) Iban4 = Iban4.Replace(" ", "").Trim(badCharsToTrim);
				if (Iban5 != null) Iban5 = Iban5.Replace(" ", "").Trim(badCharsToTrim);
				if (BIC != null) BIC = BIC.Replace(" ", "").Trim(badCharsToTrim);
				if (BIC2 != null) BIC2 = BIC2.Replace(" ", "").Trim(badCharsToTrim);
				if (BIC3 != null) BIC3 = BIC3.Replace(" ", "").Trim(badCharsToTrim);
				if (BIC4 != null) BIC4 = BIC4.Replace(" ", "").Trim(badCharsToTrim);
				if (BIC5 != null) BIC5 = BIC5.Replace(" ", "").Trim(badCharsToTrim);

				if (Accountno != null) Accountno = Accountno.Trim(badCharsToTrim);
				if (Accountno2 != null) Accountno2 = Accountno2.Trim(badCharsToTrim);
				if (Accountno3 != null) Accountno3 = Accountno3.Trim(badCharsToTrim);
				if (Accountno4 != null) Accountno4 = Accountno4.Trim(badCharsToTrim);
				if (Accountno5 != null) Accountno5 = Accountno5.Trim(badCharsToTrim);
				if (BankCode != null) BankCode = BankCode.Trim(badCharsToTrim);
				if (BankCode2 != null) BankCode2 = BankCode2.Trim(badCharsToTrim);
				if (BankCode3 != null) BankCode3 = BankCode3.Trim(badCharsToTrim);
				if (BankCode4 != null) BankCode4 = BankCode4.Trim(badCharsToTrim);
				if (BankCode5 != null) BankCode5 = BankCode5.Trim(badCharsToTrim);
				if (TaxNo != null) TaxNo = TaxNo.Trim(badCharsToTrim);
				if (VatId != null) VatId = VatId.Trim(badCharsToTrim);
				if (Street != null) Street = Street.Trim(badCharsToTrim);
				// Truncation runs only after trimming, so the length limits apply to the cleaned
				// values; if any step throws, the fields not yet reached keep their earlier
				// values.
				AdjustAddress4Database(this, log);
			}
			catch (Exception e)
			{
				// The exception is logged and not rethrown, so the caller cannot tell from the
				// call alone whether normalization finished.
				log.Error(e);
			}
		}

		/// <summary>
		/// Cuts each listed field to a fixed maximum through the Truncate4Datebase string
		/// extension, passing log along. Names, streets and e-mails are limited to 100, cities,
		/// phone, fax, bank codes, account numbers and BICs to 50, ZIP and VAT ID to 20, the tax
		/// number to 30 and IBANs to 42. HouseNo, Country and PostBox get no limit here. It works
		/// on the address argument, which NormalizeAddressForDatabase passes as this.
		/// </summary>
		private void AdjustAddress4Database(AddressBase address, ILog log)
		{
			address.Name = Truncate4Datebase(100, address.Name, log);
			address.Street = Truncate4Datebase(100, address.Street, log);
			address.Zip = Truncate4Datebase(20, address.Zip, log);
			address.City = Truncate4Datebase(50, address.City, log);
			address.PhoneNo = Truncate4Datebase(50, address.PhoneNo, log);
			address.FaxNo = Truncate4Datebase(50, address.FaxNo, log);
			address.VatId = Truncate4Datebase(20, address.VatId, log);
			address.TaxNo = Truncate4Datebase(30, address.TaxNo, log);
			address.BankCode = Truncate4Datebase(50, address.BankCode, log);
			address.BankCode2 = Truncate4Datebase(50, address.BankCode2, log);
			address.BankCode3 = Truncate4Datebase(50, address.BankCode3, log);
			address.BankCode4 = Truncate4Datebase(50, address.BankCode4, log);
			address.BankCode5 = Truncate4Datebase(50, address.BankCode5, log);
			address.Accountno = Truncate4Datebase(50, address.Accountno, log);
			address.Accountno2 = Truncate4Datebase(50, address.Accountno2, log);
			address.Accountno3 = Truncate4Datebase(50, address.Accountno3, log);
			address.Accountno4 = Truncate4Datebase(50, address.Accountno4, log);
			address.Accountno5 = Truncate4Datebase(50, address.Accountno5, log);
			address.Iban = Truncate4Datebase(42, address.Iban, log);
			address.Iban2 = Truncate4Datebase(42, address.Iban2, log);
			address.Iban3 = Truncate4Datebase(42, address.Iban3, log);
			address.Iban4 = Truncate4Datebase(42, address.Iban4, log);
			address.Iban5 = Truncate4Datebase(42, address.Iban5, log);
			address.EMail = Truncate4Datebase(100, address.EMail, log);
			address.BIC = Truncate4Datebase(50, address.BIC, log);
			address.BIC2 = Truncate4Datebase(50, address.BIC2, log);
			address.BIC3 = Truncate4Datebase(50, address.BIC3, log);
			address.BIC4 = Truncate4Datebase(50, address.BIC4, log);
			address.BIC5 = Truncate4Datebase(50, address.BIC5, log);
			// Geo is truncated to 100 with a null log, while every other field passes on the
			// caller's log.
			address.Geo = address.Geo.Truncate4Datebase(100, (ILog)null);
		}

		/// <summary>
		/// Forwards to the string extension method of the same name with the arguments reordered,
		/// so the calls above read as plain static calls.
		/// </summary>
		private static string Truncate4Datebase(int maxLength, string originalValue, ILog log)
		{
			return originalValue.Truncate4Datebase(maxLength, log);
		}
	}
}
