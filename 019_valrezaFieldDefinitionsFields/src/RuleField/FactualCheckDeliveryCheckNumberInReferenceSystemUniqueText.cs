/*
 * Defines the text counterpart of FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus as
 * constant overrides with no shared state. Both lists name FactualCheck, so the field is offered
 * to when-rules and then-rules alike. It is restricted to invoice-data lines of "Rechnung"
 * documents and keeps all four option flags false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryCheckNumberInReferenceSystemUniqueText : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		/// <summary>
		/// nameof ties this value to the class name, so renaming the class also changes the
		/// internal name it reports.
		/// </summary>
		public override string InternalName => nameof(FactualCheckDeliveryCheckNumberInReferenceSystemUniqueText);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 4 directly follows the paired status field's 3.
		/// </summary>
		public override int Order => 4;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
