/*
 * Declares the fixed metadata of the Barcode field as FieldDefinition overrides. It is a global,
 * head-data document property that is not configurable, trainable, completable or mandatory. It
 * carries no business rules or table line types and applies to nine doctypes.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
	public class Barcode : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.DocumentProperty;
		public override string FieldCategory => CaptureThisConstant.DocumentProperties;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "Barcode";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		/// <summary>
		/// Each read returns a new empty list, so adding to it changes nothing for later readers.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// PartialInvoice, FinalInvoice, DirectdebitNotification and DocumentAttachment are not in
		/// this list.
		/// </summary>
		public override IList<string> Doctypes => new List<string>
		{
			CaptureThisConstant.Invoice,
			CaptureThisConstant.CreditNote,
			CaptureThisConstant.Order,
			CaptureThisConstant.OrderConfirmation,
			CaptureThisConstant.DeliveryNote,
			CaptureThisConstant.Reminder,
			CaptureThisConstant.RequestForPayment,
			CaptureThisConstant.AccountStatement,
			CaptureThisConstant.Other
		};
	}
}
