/*
 * Describes a head-data rule field purely through constant overrides of FieldDefinition. It is
 * listed for FactualCheck when-rules and for no then-rule. It is confined to invoice-data lines of
 * "Rechnung" documents, and configuring, training, completion and the mandatory option are all
 * disabled.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryCheckNumberOnDocumentStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryCheckNumberOnDocumentStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 1 is the lowest value among the fields that share this FieldCategory text; the
		/// paired Text field uses 2.
		/// </summary>
		public override int Order => 1;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// The empty list keeps this status field out of every then-rule, as with the other Status
		/// fields of this category except RowmatchStatus.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
