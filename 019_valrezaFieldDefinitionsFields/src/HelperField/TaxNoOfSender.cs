/*
 * Declares the fixed metadata of the TaxNoOfSender helper field: global, head data, completable,
 * and tied to the Sender when-rule and to seven doctypes. It is otherwise set like SenderZip apart
 * from its name and Order.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class TaxNoOfSender : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		/// <summary>
		/// Same literal category text as SenderZip; both must change together to stay in one
		/// category.
		/// </summary>
		public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "TaxNoOfSender";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => true;
		public override bool CanBeMandatory => false;
		/// <summary>
		/// Order 7, after SenderZip's 3 in an ascending sort and far below int.MaxValue.
		/// </summary>
		public override int Order => 7;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
		{
			BusinessRule.Sender
		};

		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		public override IList<string> Doctypes => new List<string>
		{
			CaptureThisConstant.Invoice,
			CaptureThisConstant.PartialInvoice,
			CaptureThisConstant.FinalInvoice,
			CaptureThisConstant.CreditNote,
			CaptureThisConstant.Order,
			CaptureThisConstant.OrderConfirmation,
			CaptureThisConstant.DeliveryNote
		};
	}
}
