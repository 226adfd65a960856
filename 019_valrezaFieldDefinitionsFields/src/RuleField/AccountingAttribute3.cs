/*
 * Declares a third accounting attribute field, the same as the other two apart from InternalName.
 * Since GetFieldDefinition compares names ignoring case, "accountingattribute3" resolves to this
 * instance, and GetMainCategory then yields RuleField.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class AccountingAttribute3 : FieldDefinition
	{
		#region public Properties

		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
		public override string TaskCategory => "Buchen";
		public override string InternalName => "AccountingAttribute3";
		public override bool Configurable => true;
		public override bool Trainable => true;
		public override bool Completable => true;
		public override bool CanBeMandatory => true;
		/// <summary>
		/// Order 5 is shared by all three attribute fields, so a sort on Order alone does not
		/// decide their relative position.
		/// </summary>
		public override int Order => 5;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
		{
			BusinessRule.Distribution
		};

		/// <summary>
		/// Accounting here makes GetFieldDefinitionsForThenRule(BusinessRule.Accounting) return
		/// this field, and the "Accounting" lookup table name maps to that rule.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
		{
			BusinessRule.Accounting
		};

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.InvoiceBlockHeadline,
			TableLineType.InvoiceData,
			TableLineType.InvoiceBlockSum,
			TableLineType.AccountingData,
			TableLineType.CommoditiesManagementDeliveredData,
		};

		public override IList<string> Doctypes => new List<string>
		{
			"Rechnung",
			"Teilrechnung",
			"Schlussrechnung",
			"Gutschrift",
		};

		#endregion
	}
}
