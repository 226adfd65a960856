/*
 * Presents one value-list row as named string columns for company, organisation and contact data.
 * Each property passes its own name to the base GetValue or SetValue, which look that name up as a
 * column index in the value list and read or write that cell.
 */
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities
{
	/// <summary>
	/// Stellt alle Spaltenbezeichner des Wertelisten Typs 
	/// </summary>
	public abstract class CompanyOrganizationvalreZaEntityBase : ValueListEntityBase
	{
		/// <summary>
		/// Starts from a new row marked New; a null valueList throws ArgumentNullException.
		/// </summary>
		public CompanyOrganizationvalreZaEntityBase( IValueList valueList ) : base(valueList)
		{
		}

		/// <summary>
		/// Wraps an existing row; a null valueList or valueListRow throws ArgumentNullException.
		/// </summary>
		public CompanyOrganizationvalreZaEntityBase( IValueList valueList, valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow valueListRow ) : base(valueList,valueListRow)
		{
		}

		/// <summary>
		/// The property name is the column name, so renaming a property changes its column; a
		/// missing column reads as null and ignores writes.
		/// </summary>
		public string Number {
			get {
				return GetValue<string>();
			}
			set {
				SetValue(value);
			}
		}

		public string Description {
			get {
				return GetValue<string>();
			}
			set {
				SetValue(value);
			}
		}

		public string DescriptionSynonyms {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string Company {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string CompanySynonyms {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string Salutation {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string Title {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string FirstName {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string Surname {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string Street {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string StreetSynonyms {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string Zipcode {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string City {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		public string Country {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}

		/// <summary>
		/// Reading casts the stored cell to string, so a cell of another type throws
		/// InvalidCastException.
		/// </summary>
		public string Email {
			get {
				return GetValue<string>();
			}
			set
			{
				SetValue(value);
			}
		}
	}
}
