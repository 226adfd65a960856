/*
 * Describes a RowCheck status field through constant FieldDefinition overrides that keep no state.
 * It is offered to FactualCheck when-rules and to no then-rule, for invoice-data lines of
 * "Rechnung" documents. All four option flags are false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckQuantityStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryRowCheckQuantityStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 9 falls between the values 8 and 13 that are used by the other fields.
		/// </summary>
		public override int Order => 9;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// The list is empty, so this field is not offered to then-rules; each access builds a new
		/// list.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
