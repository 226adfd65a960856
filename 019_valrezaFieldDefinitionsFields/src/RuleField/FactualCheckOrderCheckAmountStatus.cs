/*
 * Describes a rule field in the order-matching category using fixed overrides of FieldDefinition.
 * It is not configurable, trainable, completable or mandatory-capable, and it is flagged as head
 * data. It covers invoice, delivery-note and order-confirmation lines across three document types.
 * Each list getter allocates a new list per read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
	public class FactualCheckOrderCheckAmountStatus : FieldDefinition 
	{
		public override MainCategory MainCategory => MainCategory.RuleField;
		public override string FieldCategory => "Sachliche Prüfregeln (Bestellabgleich) ";
		public override string TaskCategory => "Sachlich freigeben oder ablehnen";
		public override string InternalName => "FactualCheckOrderCheckAmountStatus";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => 11;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;
		
		public override IList<BusinessRule> BusinessRulesForWhenRules => 
			new List<BusinessRule>() { BusinessRule.FactualCheck };

		/// <summary>
		/// With an empty Then list, this Status field lists FactualCheck only for When rules. Its
		/// Text pair, at Order 12, lists it for both.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForThenRules => 
			new List<BusinessRule>() { };

		/// <summary>
		/// Unlike the two order-position fields, this list includes DeliveryNoteData. The Doctypes
		/// list likewise includes "Lieferschein".
		/// </summary>
		public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };

		public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
	}
}
