/*
 * Declares the fixed metadata of the SenderZip helper field: a global, head-data field that can be
 * completed, is listed for the Sender when-rule, and applies to seven doctypes. Its category is a
 * literal string it shares with TaxNoOfSender.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class SenderZip : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		/// <summary>
		/// This is a string literal, not a constant. TaxNoOfSender uses the same text, so edits
		/// must be made in both for the two to keep one category.
		/// </summary>
		public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "SenderZip";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => true;
		public override bool CanBeMandatory => false;
		/// <summary>
		/// Order 3, far below the int.MaxValue used by most fields here.
		/// </summary>
		public override int Order => 3;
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
