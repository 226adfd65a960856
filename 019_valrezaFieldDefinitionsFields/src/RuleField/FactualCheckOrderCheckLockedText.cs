/*
 * Gives the Text companion of the locked status field its fixed metadata in the order-matching
 * category. Its flags, When rules, line types and document types are identical to those of the
 * Status field. It uses Order 14 instead of 13 and puts FactualCheck in its Then list. Every list
 * property constructs a new list whenever it is read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckOrderCheckLockedText : FieldDefinition 
	{
		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Sachliche Prüfregeln (Bestellabgleich) ";
		public override string TaskCategory => "Sachlich freigeben oder ablehnen";
		public override string InternalName => "FactualCheckOrderCheckLockedText";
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
		/// Because FactualCheck is included here, this definition names the rule for both When and
		/// Then. Its Status pair names it only for When.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };

		public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
	}
}
