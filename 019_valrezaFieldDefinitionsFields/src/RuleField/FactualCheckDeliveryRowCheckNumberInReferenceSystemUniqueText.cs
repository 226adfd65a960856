/*
 * Defines the text counterpart of FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus
 * through constant overrides that hold no state. FactualCheck appears in both the when-rule and
 * then-rule lists. The field is limited to invoice-data lines of "Rechnung" documents and cannot
 * be configured, trained, completed or made mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueText : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueText);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 4 follows the paired status field's 3, and the same value is also used by the
		/// DeliveryCheck text field with the matching name.
		/// </summary>
		public override int Order => 4;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// A new list is created on each get, so a caller's changes never persist.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
