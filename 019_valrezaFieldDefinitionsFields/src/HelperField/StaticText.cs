/*
 * Declares the fixed metadata of the StaticText helper field: a global, trainable field that is
 * not head data and is listed for four when-rule categories, twenty-five table line types and
 * thirteen doctypes. It is the only field in these files with Trainable true or with any table
 * line type.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class StaticText : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		/// <summary>
		/// The category comes from StringConstant.IfClause instead of a literal or the
		/// document-property constant.
		/// </summary>
		public override string FieldCategory => StringConstant.IfClause;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "StaticText";
		public override bool Configurable => false;
		public override bool Trainable => true;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => false;
		public override bool IsClassificationField => false;

		/// <summary>
		/// Listed only on the when side; BusinessRulesForThenRules stays empty.
		/// </summary>
		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
		{
			BusinessRule.LineCategorization,
			BusinessRule.Accounting,
			BusinessRule.Distribution,
			BusinessRule.BankData
		};

		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		/// <summary>
		/// Twenty-five entries in all. Four global entries come first. Then come seven blocks, each
		/// as headline, data and sum in that order: invoice, delivery note, avis, request for
		/// payment, order, account statement and order confirmation.
		/// </summary>
		public override IList<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.InvoiceBlockHeadline,
			TableLineType.InvoiceData,
			TableLineType.InvoiceBlockSum,
			TableLineType.DeliveryNoteBlockHeadline,
			TableLineType.DeliveryNoteData,
			TableLineType.DeliveryNoteBlockSum,
			TableLineType.AvisBlockHeadline,
			TableLineType.AvisData,
			TableLineType.AvisBlockSum,
			TableLineType.RequestForPaymentBlockHeadline,
			TableLineType.RequestForPaymentData,
			TableLineType.RequestForPaymentBlockSum,
			TableLineType.OrderBlockHeadline,
			TableLineType.OrderData,
			TableLineType.OrderBlockSum,
			TableLineType.AccountStatementBlockHeadline,
			TableLineType.AccountStatementData,
			TableLineType.AccountStatementBlockSum,
			TableLineType.OrderConfirmationBlockHeadline,
			TableLineType.OrderConfirmationData,
			TableLineType.OrderConfirmationBlockSum
		};

		/// <summary>
		/// Same thirteen doctypes, in the same order, as DocumentDeleted.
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
