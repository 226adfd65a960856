/*
 * Declares the accounting table, which is not trainable and has a single line type,
 * AccountingData.
 */
using valreza.Translation;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Tables
{
	public class AccountingTable : TableDefinition
	{
		#region public Properties

		/// <summary>
		/// GetTableLineType matches this exact name together with "Data" to yield AccountingData.
		/// </summary>
		public override string InternalName => "AccountingTable";
		public override string DisplayNameKey => TranslationKeys.Buchungstabelle;
		public override bool IsTrainable => false;

		public override List<string> Doctypes => new List<string>
		{
			"Rechnung",
			"Teilrechnung",
			"Schlussrechnung",
			"Gutschrift",
		};

		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.AccountingData
		};

		#endregion
	}
}
