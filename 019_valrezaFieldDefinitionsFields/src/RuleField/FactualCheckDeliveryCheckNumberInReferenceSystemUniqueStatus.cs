/*
 * Defines a head-data rule field whose every member returns a constant, so any instance reports
 * the same metadata. It can be used by FactualCheck when-rules but is listed for no then-rule. It
 * applies only to invoice-data lines and the "Rechnung" document type, and it cannot be
 * configured, trained, completed or made mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 3 is also returned by
		/// FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus, which has a different
		/// FieldCategory text.
		/// </summary>
		public override int Order => 3;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// The list is empty, so this status field is offered to no then-rule. A new list is built
		/// on each access.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
