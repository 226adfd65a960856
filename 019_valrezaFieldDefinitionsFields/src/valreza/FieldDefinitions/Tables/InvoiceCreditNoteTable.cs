/*
 * Declares the invoice and credit note line item table, trainable, for four doctypes, with the
 * four global line types and three Invoice types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Tables
{
	public class InvoiceCreditNoteTable : TableDefinition
	{
		#region public Properties

		public override string InternalName => "Invoice Line Items";
		public override string DisplayNameKey => TranslationKeys.Rechnungs_Gutschriftstabelle;
		public override bool IsTrainable => true;

		public override List<string> Doctypes => new List<string>
		{
			"Rechnung",
			"Teilrechnung",
			"Schlussrechnung",
			"Gutschrift"
		};

		/// <summary>
		/// InvoiceBlockHeadline, InvoiceData and InvoiceBlockSum are also listed by the accounting
		/// attribute fields, so those fields answer queries for these types.
		/// </summary>
		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.InvoiceBlockHeadline,
			TableLineType.InvoiceData,
			TableLineType.InvoiceBlockSum,
		};

		#endregion
	}
}
