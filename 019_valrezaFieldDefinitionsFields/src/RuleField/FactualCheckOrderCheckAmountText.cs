/*
 * Holds the constant metadata for the Text partner of the amount status field in the
 * order-matching category. Every flag, line type and document type matches that Status definition.
 * Only Order, which is 12 instead of 11, and the Then list, which names FactualCheck, differ. Each
 * list property returns a new instance on every access.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckOrderCheckAmountText : FieldDefinition 
	{
		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Sachliche Prüfregeln (Bestellabgleich) ";
		public override string TaskCategory => "Sachlich freigeben oder ablehnen";
		public override string InternalName => "FactualCheckOrderCheckAmountText";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => 12;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;
		
		public override IList<BusinessRule> BusinessRulesForWhenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		/// <summary>
		/// Listing FactualCheck on the Then side is what sets this Text definition apart from its
		/// Status pair, which leaves this list empty.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };

		public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
	}
}
