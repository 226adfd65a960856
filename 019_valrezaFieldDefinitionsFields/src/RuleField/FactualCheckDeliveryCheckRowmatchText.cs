/*
 * Defines the text field paired with FactualCheckDeliveryCheckRowmatchStatus as a set of constant
 * overrides. Both rule lists contain FactualCheck, the same as in that status field. It is limited
 * to invoice-data lines and the "Rechnung" document type, and it cannot be configured, trained,
 * completed or made mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryCheckRowmatchText : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryCheckRowmatchText);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 6 comes right after the paired status field's 5.
		/// </summary>
		public override int Order => 6;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// Each get builds a new list, so no edit made by a caller carries over to the next call.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
