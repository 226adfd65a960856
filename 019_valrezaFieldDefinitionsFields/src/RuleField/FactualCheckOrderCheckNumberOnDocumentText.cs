/*
 * Provides the Text counterpart of the order-number status field, with Order 2 directly after the
 * Status field's 1. All flags, When rules, line types and document types repeat those of the
 * Status definition. The only change is that FactualCheck also appears in its Then list. Every
 * list property creates a fresh list on every read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckOrderCheckNumberOnDocumentText : FieldDefinition 
	{
		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Sachliche Prüfregeln (Bestellabgleich) ";
		public override string TaskCategory => "Sachlich freigeben oder ablehnen";
		public override string InternalName => "FactualCheckOrderCheckNumberOnDocumentText";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => 2;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;
		
		public override IList<BusinessRule> BusinessRulesForWhenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		/// <summary>
		/// Naming FactualCheck here lets this definition take part in Then rules as well as When
		/// rules, unlike its Status pair.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };

		public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
	}
}
