/*
 * Declares the fixed metadata of the ExportedByUser field: a global, head-data document property
 * that is not configurable, trainable, completable or mandatory, has no business rules or table
 * line types, and applies to thirteen doctypes.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
	public class ExportedByUser : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.DocumentProperty;
		public override string FieldCategory => CaptureThisConstant.DocumentProperties;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "ExportedByUser";
		/// <summary>
		/// Besides IsHeadDataField, no flag in this class is set to true.
		/// </summary>
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// Thirteen doctypes in the same order as DocumentDeleted. A new list is created on each
		/// read, so a caller can sort or edit it without affecting later reads.
		/// </summary>
		public override IList<string> Doctypes => new List<string>
		{
			CaptureThisConstant.Invoice,
			CaptureThisConstant.PartialInvoice,
			CaptureThisConstant.FinalInvoice,
			CaptureThisConstant.CreditNote,
			CaptureThisConstant.Order,
			CaptureThisConstant.OrderConfirmation,
			CaptureThisConstant.DeliveryNote,
			CaptureThisConstant.Reminder,
			CaptureThisConstant.RequestForPayment,
			CaptureThisConstant.DirectdebitNotification,
			CaptureThisConstant.AccountStatement,
			CaptureThisConstant.DocumentAttachment,
			CaptureThisConstant.Other
		};
	}
}
