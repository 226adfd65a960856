/*
 * Declares the order confirmation line item table: trainable, one doctype, four global line types
 * and three OrderConfirmation types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Tables
{
	public class OrderConfirmationTable : TableDefinition
	{
		#region public Properties

		/// <summary>
		/// GetTableLineType must receive exactly this string to yield an OrderConfirmation value;
		/// another table name gives a different value or None for BlockData, Data and BlockSum.
		/// </summary>
		public override string InternalName => "Order Confirmation Line Items";
		public override string DisplayNameKey => TranslationKeys.Auftragsbestätigungstabelle;
		public override bool IsTrainable => true;

		public override List<string> Doctypes => new List<string>
		{
			"Auftragsbestätigung"
		};

		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.OrderConfirmationBlockHeadline,
			TableLineType.OrderConfirmationData,
			TableLineType.OrderConfirmationBlockSum,
		};

		#endregion
	}
}
