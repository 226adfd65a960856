/*
 * Describes one rule field through constant overrides of FieldDefinition. It belongs to the
 * RuleField main category and to the category label shown below. It cannot be configured, trained,
 * completed or made mandatory, and it counts as head data. Each list property builds a new list on
 * every read, so editing a returned list leaves the definition unchanged.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckJobNumberRowCheckUnitPriceAmountStatus : FieldDefinition 
	{
		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
		public override string TaskCategory => "Sachlich freigeben oder ablehnen";
		public override string InternalName => "FactualCheckJobNumberRowCheckUnitPriceAmountStatus";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => 13;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;
		
		public override IList<BusinessRule> BusinessRulesForWhenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		/// <summary>
		/// The Then list is empty, so FactualCheck is named only for When rules here. The paired
		/// Text definition names it for both When and Then.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => 
			new List<BusinessRule>() { };

		/// <summary>
		/// Delivery-note data is absent from this list, and "Lieferschein" is absent from Doctypes.
		/// This limits the field to two line types and two document types.
		/// </summary>
		public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };

		public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung" };
	}
}
