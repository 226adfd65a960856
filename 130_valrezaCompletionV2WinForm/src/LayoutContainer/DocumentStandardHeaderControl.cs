/*
 * Builds a header panel holding invoice number, invoice date and order number inputs, translates
 * their captions once at construction, and on each Initialize hides the order number input and
 * links the number and date inputs to the doctype's active fields with matching internal names.
 */
using System;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using System.Linq;
using Ninject;

namespace valreza.CompletionV2.WinForm.LayoutContainer
{
	public partial class DocumentStandardHeaderControl : Base.CompletionControlBase
	{
		public DocumentStandardHeaderControl()
		{
			InitializeComponent();
			// Runs after InitializeComponent, since the translation calls need the child controls
			// to exist already.
			Translate();
		}

		public override void Initialize(Doctype doctype)
		{
			if (doctype == null) throw new ArgumentNullException(nameof(doctype));

			base.Initialize(doctype);

			// Hidden on every Initialize call, whatever fields the doctype has; no field is ever
			// linked to it here.
			txtPoNumber.Visible = false;

			var fields = doctype.ActiveFields;
			if (fields != null)
			{
				// When no active field has this name, the assignment is skipped and the input
				// keeps any link set earlier.
				var fInvoiceDate = fields.FirstOrDefault(x => x.InternalName == "InvoiceDate");
				if (fInvoiceDate != null)
				{
					txtInvoiceDate.LinkedField = fInvoiceDate;
				}

				var fInvoiceNumber = fields.FirstOrDefault(x => x.InternalName == "InvoiceNumber");
				if (fInvoiceNumber != null)
				{
					txtInvoiceNumber.LinkedField = fInvoiceNumber;
				}
			}
		}

		private void Translate()
		{
			var translate = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
			translate.Translate(lblHeaderdata);
			translate.Translate(txtInvoiceDate);
			translate.Translate(txtInvoiceNumber);
			translate.Translate(txtPoNumber);
		}
	}
}
