// Stand-in for the transfer objects of PropertyExpert, the customer's property-management software, which no
// registry serves here. Only the classes and members that valreza.PropertyExpert (036) passes to and reads from
// the data layer (DataLayer.cs).
using System.Collections.Generic;
using System.Drawing;
using PropertyExpert.DataTransferObjects.Tables;

namespace PropertyExpert.DataTransferObjects.Tables
{
	public class DokumentDataTransferObject
	{
		public int BelegId { get; set; }
		public int DokumentId { get; set; }
		public string AbsolutePath { get; set; }
	}

	public class RBelegDokumentDataTransferObject
	{
		public int ID { get; set; }
		public int BelegID { get; set; }
		public int DokumentID { get; set; }
		public string DokumentTyp { get; set; }
		public int Seite { get; set; }
		public int ValrezaDokumentId { get; set; }
	}

	public class BelegDataTransferObject
	{
		public int BelegId { get; set; }
	}

	public class SchadenDataTransferObject
	{
	}
}

namespace PropertyExpert.DataTransferObjects
{
	public class ValrezaStapel
	{
		public List<ValrezaDokument> Dokumente { get; set; }
	}

	public class ValrezaDokument : DokumentDataTransferObject
	{
		public List<RBelegDokumentDataTransferObject> Pages { get; set; }
	}

	public class ValrezaCompletionData
	{
		public string SchadenNummer { get; set; }
		public string Versicherer { get; set; }
		public string AbsolutePath { get; set; }
	}
}

namespace PropertyExpert.DataTransferObjects.Valreza.CompletionData
{
	public class ValrezaImportField
	{
		public string Fieldname { get; set; }
		public int Page { get; set; }
		public Rectangle Region { get; set; }
		public string Text { get; set; }
	}

	public class ValrezaLineItemRow
	{
		public int Index { get; set; }
		public List<ValrezaImportField> Columns { get; } = new List<ValrezaImportField>();
	}

	public class ValrezaLineItemTable
	{
		public string TableName { get; set; }
		public List<ValrezaLineItemRow> Rows { get; } = new List<ValrezaLineItemRow>();
	}

	public class ValrezaImportDocument
	{
		public List<ValrezaImportField> Fields { get; } = new List<ValrezaImportField>();
		public List<ValrezaLineItemTable> Tables { get; } = new List<ValrezaLineItemTable>();
	}
}
