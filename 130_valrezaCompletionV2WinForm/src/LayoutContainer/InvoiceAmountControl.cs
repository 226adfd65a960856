/*
 * Builds an amounts panel with gross, two net and two VAT inputs, translates their captions and
 * labels at construction, and on Initialize links each input to the doctype's active field with
 * the matching internal name.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CompletionV2.WinForm.LayoutContainer
{
	public partial class InvoiceAmountControl : Base.CompletionControlBase
	{
		public InvoiceAmountControl()
		{
			InitializeComponent();
			Translate();
		}

		private void Translate()
		{
			var translate = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
			translate.Translate(txtGross);
			translate.Translate(txtNetCash1);
			translate.Translate(txtNetCash2);
			translate.Translate(txtVat1);
			translate.Translate(txtVat2);
			translate.Translate(betraegeLabel);
			translate.Translate(percentLabel);
			translate.Translate(percentLabel2);
		}

		/// <summary>
		/// Fixed at true for every instance of this control, with no dependence on its state.
		/// </summary>
		public override bool SearchForSubControls
		{
			get { return true; }
		}

		public override void Initialize(Doctype doctype)
		{
			// A null doctype is rejected before base.Initialize runs, so the base never receives
			// null.
			if (doctype == null) throw new ArgumentNullException(nameof(doctype));

			base.Initialize(doctype);
			var fields = doctype.ActiveFields;
			if (fields != null)
			{
				// Each assignment runs even when no field matches, so a missing name clears any
				// earlier link: a doctype without "Net2" leaves txtNetCash2.LinkedField null.
				txtGross.LinkedField = fields.FirstOrDefault(x => x.InternalName == "Gross");
				txtNetCash1.LinkedField = fields.FirstOrDefault(x => x.InternalName == "Net");
				txtNetCash2.LinkedField = fields.FirstOrDefault(x => x.InternalName == "Net2");
				txtVat1.LinkedField = fields.FirstOrDefault(x => x.InternalName == "VAT");
				txtVat2.LinkedField = fields.FirstOrDefault(x => x.InternalName == "VAT2");
			}
		}
	}
}
