/*
 * Defines, with constants only, the Text counterpart of the unit-price status rule field in the
 * same category. Its flags, When rules, line types and document types match that status
 * definition. The differences are Order 14 instead of 13 and FactualCheck in its Then list. Every
 * list property returns a freshly built list on each access.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckJobNumberRowCheckUnitPriceAmountText : FieldDefinition 
	{
		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
		public override string TaskCategory => "Sachlich freigeben oder ablehnen";
		public override string InternalName => "FactualCheckJobNumberRowCheckUnitPriceAmountText";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => 14;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;
		
		public override IList<BusinessRule> BusinessRulesForWhenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		/// <summary>
		/// FactualCheck appears here as well as in the When list. Removing it would make this
		/// definition match its Status pair.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };

		public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung" };
	}
}
