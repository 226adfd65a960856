/*
 * Declares the account statement line item table, trainable for one doctype, with the four global
 * and three AccountStatement line types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Tables
{
	public class StatementOfAccountTable : TableDefinition
	{
		#region public Properties

		/// <summary>
		/// Paired with "BlockData", "Data" or "BlockSum", this exact name yields the
		/// AccountStatement values, whose names do not follow the table name's word order.
		/// </summary>
		public override string InternalName => "Statement Of Account Line Items";
		public override string DisplayNameKey => TranslationKeys.Kontoauszugsstabelle;
		public override bool IsTrainable => true;
		
		public override List<string> Doctypes => new List<string>
		{
			"Kontoauszug"
		};

		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.AccountStatementBlockHeadline,
			TableLineType.AccountStatementData,
			TableLineType.AccountStatementBlockSum,
		};

		#endregion
	}
}
