/*
 * Defines the text partner of FactualCheckDeliveryRowCheckNumberOnDocumentStatus as constant
 * overrides, with nothing stored between calls. Both rule lists name FactualCheck. The field is
 * restricted to invoice-data lines of "Rechnung" documents, and configuring, training, completion
 * and the mandatory option are disabled.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckNumberOnDocumentText : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryRowCheckNumberOnDocumentText);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 2 comes directly after the paired status field's 1 and matches the Order of the
		/// DeliveryCheck NumberOnDocumentText field.
		/// </summary>
		public override int Order => 2;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// Each get returns a new one-element list, so editing the result leaves the definition
		/// unchanged.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
