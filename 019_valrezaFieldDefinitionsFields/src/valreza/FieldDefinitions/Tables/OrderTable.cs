/*
 * Declares the order line item table, trainable for one doctype, with the four global and three
 * Order line types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Tables
{
	public class OrderTable : TableDefinition
	{
		#region public Properties

		/// <summary>
		/// Paired with "BlockData", "Data" or "BlockSum", this exact name yields
		/// OrderBlockHeadline, OrderData or OrderBlockSum.
		/// </summary>
		public override string InternalName => "Order Line Items";
		public override string DisplayNameKey => TranslationKeys.Bestelltabelle;
		public override bool IsTrainable => true;

		public override List<string> Doctypes => new List<string>
		{
			"Bestellung"
		};

		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.OrderBlockHeadline,
			TableLineType.OrderData,
			TableLineType.OrderBlockSum,
		};

		#endregion
	}
}
