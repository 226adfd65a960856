/*
 * Declares the fixed metadata of the DocumentDeletedComment field, set the same way as
 * DocumentDeleted: a global, head-data document property with Configurable, Trainable, Completable
 * and CanBeMandatory false, no business rules or table line types, and the same thirteen doctypes.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
	public class DocumentDeletedComment : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.DocumentProperty;
		public override string FieldCategory => CaptureThisConstant.DocumentProperties;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "DocumentDeletedComment";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		/// <summary>
		/// Marked as head data; of the document-property fields here, only DocumentFormat is not.
		/// </summary>
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// Same thirteen entries in the same order as DocumentDeleted. Editing one list does not
		/// change the other, since each class builds its own.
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
