/*
 * Declares the delivery note line item table: trainable, one doctype, and the four global line
 * types plus three DeliveryNote types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Tables
{
	public class DeliveryNoteTable : TableDefinition
	{
		#region public Properties

		/// <summary>
		/// The lowercase "note" matters, since GetTableLineType compares this name
		/// case-sensitively.
		/// </summary>
		public override string InternalName => "Delivery note Line Items";
		public override string DisplayNameKey => TranslationKeys.Lieferscheintabelle;
		public override bool IsTrainable => true;

		public override List<string> Doctypes => new List<string>
		{
			"Lieferschein"
		};

		/// <summary>
		/// Each access builds a new list, so callers cannot alter the definition through it.
		/// </summary>
		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.DeliveryNoteBlockHeadline,
			TableLineType.DeliveryNoteData,
			TableLineType.DeliveryNoteBlockSum,
		};

		#endregion
	}
}
