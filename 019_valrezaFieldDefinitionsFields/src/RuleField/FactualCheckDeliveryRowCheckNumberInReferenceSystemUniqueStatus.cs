/*
 * Describes a RowCheck status field as constant metadata with no state. It is offered to
 * FactualCheck when-rules only and covers invoice-data lines of "Rechnung" documents. Configuring,
 * training, completion and the mandatory option are all disabled.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.RuleField;

		public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";

		public override string TaskCategory => "Sachlich freigeben oder ablehnen";

		/// <summary>
		/// nameof makes this value follow the class name, so renaming the class changes the
		/// reported internal name.
		/// </summary>
		public override string InternalName => nameof(FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus);

		public override bool Configurable => false;

		public override bool Trainable => false;

		public override bool Completable => false;

		public override bool CanBeMandatory => false;

		/// <summary>
		/// Order 3 is also returned by
		/// FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus, which has the other
		/// FieldCategory text, so Order alone does not tell the two fields apart.
		/// </summary>
		public override int Order => 3;

		public override bool IsHeadDataField => true;

		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };

		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };

		public override IList<string> Doctypes => new List<string> { "Rechnung" };
	}
}
