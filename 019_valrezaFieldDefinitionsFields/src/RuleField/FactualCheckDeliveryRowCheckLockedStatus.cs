/*
 * Describes a RowCheck status field entirely through constant FieldDefinition overrides. It is
 * listed for FactualCheck when-rules and for no then-rule. It applies to invoice-data lines of
 * "Rechnung" documents, and configuring, training, completion and the mandatory option are all
 * disabled.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckLockedStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryRowCheckLockedStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 15, with 16 on the paired LockedText field of the same FieldCategory.
		/// </summary>
		public override int Order => 15;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// The empty then-rule list sets this field apart from its Text partner. A new list is
		/// built on every get.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
