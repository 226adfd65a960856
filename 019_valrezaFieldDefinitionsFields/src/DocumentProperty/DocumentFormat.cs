/*
 * Declares the fixed metadata of the DocumentFormat field: a global document property that can be
 * configured but not trained, completed or made mandatory, with no business rules or table line
 * types and thirteen doctypes.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
	public class DocumentFormat : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.DocumentProperty;
		public override string FieldCategory => CaptureThisConstant.DocumentProperties;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "DocumentFormat";
		/// <summary>
		/// One of two configurable fields in these files, the other being DataSourceToExport.
		/// </summary>
		public override bool Configurable => true;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		/// <summary>
		/// The only document-property field here not marked as head data, even though its main and
		/// field categories match the rest.
		/// </summary>
		public override bool IsHeadDataField => false;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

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
