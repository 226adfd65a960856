using valreza.AF.Common.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Core.DataConnection
{
	/// <summary>
	/// Maps each Sender property to a column name in the supplier table. An empty or null value
	/// means that property is not read.
	/// </summary>
	public class ConnectionSetting
	{
		/// <summary>
		/// Gets or sets the table.
		/// </summary>
		/// <value>The table.</value>
		[SerializeToScript]
		public string Table
		{
			get { return table; }
			set { table = value; }
		}

		/// <summary>
		/// Gets or sets the kdnr.
		/// </summary>
		/// <value>The kdnr.</value>
		[SerializeToScript]
		public string Kdnr
		{
			get { return kdnr; }
			set { kdnr = value; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[SerializeToScript]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets the strasse.
		/// </summary>
		/// <value>The strasse.</value>
		[SerializeToScript]
		public string Strasse
		{
			get { return strasse; }
			set { strasse = value; }
		}

		/// <summary>
		/// Gets or sets the plz.
		/// </summary>
		/// <value>The plz.</value>
		[SerializeToScript]
		public string Plz
		{
			get { return plz; }
			set { plz = value; }
		}

		/// <summary>
		/// Gets or sets the ort.
		/// </summary>
		/// <value>The ort.</value>
		[SerializeToScript]
		public string Ort
		{
			get { return ort; }
			set { ort = value; }
		}

		/// <summary>
		/// Gets or sets the email.
		/// </summary>
		/// <value>The email.</value>
		[SerializeToScript]
		public string Email
		{
			get { return email; }
			set { email = value; }
		}

		/// <summary>
		/// Gets or sets the inet.
		/// </summary>
		/// <value>The inet.</value>
		[SerializeToScript]
		public string Inet
		{
			get { return inet; }
			set { inet = value; }
		}

		/// <summary>
		/// Gets or sets the country.
		/// </summary>
		/// <value>The country.</value>
		[SerializeToScript]
		public string Country
		{
			get { return country; }
			set { country = value; }
		}

		/// <summary>
		/// Gets or sets the tel.
		/// </summary>
		/// <value>The tel.</value>
		[SerializeToScript]
		public string Tel
		{
			get { return tel; }
			set { tel = value; }
		}

		/// <summary>
		/// Gets or sets the fax.
		/// </summary>
		/// <value>The fax.</value>
		[SerializeToScript]
		public string Fax
		{
			get { return fax; }
			set { fax = value; }
		}

		/// <summary>
		/// Gets or sets the steuernr.
		/// </summary>
		/// <value>The steuernr.</value>
		[SerializeToScript]
		public string Steuernr
		{
			get { return steuernr; }
			set { steuernr = value; }
		}

		/// <summary>
		/// Gets or sets the ustid.
		/// </summary>
		/// <value>The ustid.</value>
		[SerializeToScript]
		public string UstId
		{
			get { return ustid; }
			set { ustid = value; }
		}

		/// <summary>
		/// Gets or sets the blz.
		/// </summary>
		/// <value>The blz.</value>
		[SerializeToScript]
		public string Blz
		{
			get { return blz; }
			set { blz = value; }
		}

		/// <summary>
		/// Gets or sets the konto nr.
		/// </summary>
		/// <value>The konto nr.</value>
		[SerializeToScript]
		public string KontoNr
		{
			get { return kontoNr; }
			set { kontoNr = value; }
		}

		/// <summary>
		/// Column used to filter supplier rows. When it is empty, GetData loads every row and
		/// StatusValue is ignored.
		/// </summary>
		[SerializeToScript]
		public string Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}
		/// <summary>
		/// Value the Status column must equal. It is escaped and quoted as a string literal.
		/// </summary>
		[SerializeToScript]
		public string StatusValue
		{
			get
			{
				return statusValue;
			}
			set
			{
				statusValue = value;
			}
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public string CreateQuery()
		{
			return null;
		}

		#region Private Felder
		private string table;
		private string kdnr;
		private string name;
		private string strasse;
		private string plz;
		private string ort;
		private string email;
		private string inet;
		private string country;
		private string tel;
		private string fax;
		private string steuernr;
		private string ustid;
		private string blz;
		private string kontoNr;
		private string status;
		private string statusValue;
		#endregion
	}

	/// <summary>
	/// Holds one lookup column's values so they can be searched with Array.BinarySearch.
	/// </summary>
	[Serializable]
	public class ColumnContainer
	{
		public int[] Indices { get => indices; set => indices = value; }
		public string[] SortedColumn { get => sortedColumn; set => sortedColumn = value; }

		private int[] indices;
		private string[] sortedColumn;

		/// <summary>
		/// With null or empty input, SortedColumn stays null, and any later search on it throws.
		/// </summary>
		public ColumnContainer(System.Collections.Generic.List<string> list, bool sort)
		{
			if (list == null || list.Count == 0) return;

			sortedColumn = list.ToArray();
			if (sort)
			{
				// When sorting, values that are null or only one character long are dropped and
				// duplicates removed. For example, {"B","AB","AB",null,"C1"} becomes {"AB","C1"}.
				sortedColumn = sortedColumn.Where(c => c != null && c.Length > 1).Distinct().ToArray();
				System.Array.Sort(sortedColumn);
			}
		}

		public ColumnContainer(string[] array, bool sort)
		{
			if (array == null || array.Length == 0) return;

			// The caller's array is used directly when sort is false, so later changes to it show
			// through.
			sortedColumn = array;
			if (sort)
			{
				sortedColumn = sortedColumn.Where(c => c != null && c.Length > 1).Distinct().ToArray();
				Array.Sort(sortedColumn);
			}
		}

		private int SingleColumnSearch(string query, int startIndex)
		{
			return Array.BinarySearch(sortedColumn, startIndex, sortedColumn.Length - startIndex, query);
		}
	}
}
