/*
 * Describes a RowCheck status field using only constant FieldDefinition overrides. It is listed
 * for FactualCheck when-rules and for no then-rule. Its scope is invoice-data lines of "Rechnung"
 * documents, and all four option flags are false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckNumberOnDocumentStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		public override string InternalName => nameof(FactualCheckDeliveryRowCheckNumberOnDocumentStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 1 is the lowest value in this FieldCategory, and
		/// FactualCheckDeliveryCheckNumberOnDocumentStatus returns the same value under the other
		/// category text.
		/// </summary>
		public override int Order => 1;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		/// <summary>
		/// The empty list keeps this field out of every then-rule. A fresh list is built on each
		/// get.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
