/*
 * Declares a non-trainable table with a single line type, used by six doctypes.
 */
using valreza.Translation;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Tables
{
	public class CommoditiesManagementDeliveredTable : TableDefinition
	{
		#region public Properties

		/// <summary>
		/// GetTableLineType maps this name with "Data" to CommoditiesManagementDeliveredData, a
		/// line type also listed by the accounting attribute fields.
		/// </summary>
		public override string InternalName => "CommoditiesManagementDelivered";
		public override string DisplayNameKey => TranslationKeys.ERP_Tabelle;
		public override bool IsTrainable => false;

		public override List<string> Doctypes => new List<string>
		{
			"Rechnung",
			"Teilrechnung",
			"Schlussrechnung",
			"Gutschrift",
			"Auftragsbestätigung",
			"Lieferschein",
		};

		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.CommoditiesManagementDeliveredData
		};

		#endregion
	}
}
