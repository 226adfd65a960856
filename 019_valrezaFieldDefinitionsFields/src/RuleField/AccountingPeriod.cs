/*
 * Declares a rule field that is neither configurable nor trainable and takes part in no when or
 * then rule. Its empty TableLineTypes list makes IsLineItemField false, so it appears among head
 * data fields but never among line item fields or in any rule or table line type query.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class AccountingPeriod : FieldDefinition
	{
		#region public Properties

		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
		public override string TaskCategory => "Buchen";
		public override string InternalName => "AccountingPeriod";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => true;
		public override bool CanBeMandatory => true;
		public override int Order => 16;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;
		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
		/// <summary>
		/// "Mahnung" is listed here in addition to the four doctypes the accounting attribute
		/// fields use.
		/// </summary>
		public override IList<string> Doctypes => new List<string>
		{
			"Rechnung",
			"Teilrechnung",
			"Schlussrechnung",
			"Gutschrift",
			"Mahnung",
		};

		#endregion
	}
}
