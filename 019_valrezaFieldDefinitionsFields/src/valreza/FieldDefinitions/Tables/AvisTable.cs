/*
 * Declares the avis line item table, with the four global line types plus its own block headline,
 * data and block sum types, for two doctypes.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Tables
{
	public class AvisTable : TableDefinition
	{
		#region public Properties

		/// <summary>
		/// Must equal the name GetTableLineType compares against, case included; changing only one
		/// side yields None.
		/// </summary>
		public override string InternalName => "Avis Line Items";
		public override string DisplayNameKey => TranslationKeys.Avistabelle;
		public override bool IsTrainable => true;

		public override List<string> Doctypes => new List<string>
		{
			"Lastschriftavis",
			"Zahlungsavis"
		};

		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.AvisBlockHeadline,
			TableLineType.AvisData,
			TableLineType.AvisBlockSum,
		};

		#endregion
	}
}
