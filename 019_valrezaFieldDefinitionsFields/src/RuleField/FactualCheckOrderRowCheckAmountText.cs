/*
 * Gives the Text partner of the order-row amount status field its constant metadata at Order 16,
 * directly after the Status field's 15. Every flag, category label, When rule, line type and
 * document type matches that Status definition. The difference is FactualCheck in its Then list.
 * Each list property returns a newly built list whenever read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckOrderRowCheckAmountText : FieldDefinition 
	{
		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
		public override string TaskCategory => "Sachlich freigeben oder ablehnen";
		public override string InternalName => "FactualCheckOrderRowCheckAmountText";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => 16;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;
		
		public override IList<BusinessRule> BusinessRulesForWhenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		/// <summary>
		/// FactualCheck here is the only rule-list difference from the order-row amount Status
		/// definition, whose Then list stays empty.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };

		public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
	}
}
