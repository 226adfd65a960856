/*
 * Describes a head-data status field through constant FieldDefinition overrides, so every instance
 * reports identical values. It is offered to FactualCheck when-rules and to no then-rule. It is
 * scoped to invoice-data lines of "Rechnung" documents, and all four option flags are false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryCheckSenderStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryCheckSenderStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 7, with 8 on the paired SenderText field.
		/// </summary>
		public override int Order => 7;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// The empty list means no then-rule can use this field. A new list is created on every
		/// access.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
