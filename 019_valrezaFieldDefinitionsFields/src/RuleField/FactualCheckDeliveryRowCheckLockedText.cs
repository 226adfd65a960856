/*
 * Defines the text partner of FactualCheckDeliveryRowCheckLockedStatus. Every member returns a
 * constant, so no state is shared between instances or calls. FactualCheck is listed for both
 * when-rules and then-rules, and the field is restricted to invoice-data lines of "Rechnung"
 * documents with all four option flags false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckLockedText : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryRowCheckLockedText);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 16 is the highest value among the fields that share this FieldCategory text.
		/// </summary>
		public override int Order => 16;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// Unlike the paired status field, this list is non-empty, so then-rules can refer to the
		/// field.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
