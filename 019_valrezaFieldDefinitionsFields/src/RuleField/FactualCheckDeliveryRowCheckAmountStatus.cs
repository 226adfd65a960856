/*
 * Describes a status rule field under a second FieldCategory text, which ends in
 * "(Lieferpositionsabgleich)" and is shared by the RowCheck fields. All of its members are
 * constants. It is offered to FactualCheck when-rules and to no then-rule, for invoice-data lines
 * of "Rechnung" documents.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckAmountStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		/// <summary>
		/// This FieldCategory text is the one difference in metadata kind between the RowCheck
		/// fields and the DeliveryCheck fields.
		/// </summary>
		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryRowCheckAmountStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 13 continues from the LockedText field's 12, even though that field has the other
		/// FieldCategory text.
		/// </summary>
		public override int Order => 13;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
