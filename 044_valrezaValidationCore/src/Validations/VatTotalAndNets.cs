/*
 * Picks the one tax rate whose net, derived from VatTotal, matches the summed Net1 and Net2 less
 * Net3, then books all VAT and net on that rate; if Net1 and Net2 sum to nothing, NetTotal is used
 * instead. The step does nothing when gross equals net, when UsedPartTax is set, when the
 * line-item table yields more than one tax rate, or when both rates fit. When GrossTotal comes
 * from a training source, the step can also fill an empty Net3 from the gross remainder.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
	public class VatTotalAndNets : ValidationBase
	{
		public VatTotalAndNets()
		{
			this.Name = "VatTotalAndNets";
		}

		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			if (GrossTotalEqualNetTotal(container))
				return false;
			// incorrect if vatTotal is not set
			if (container.VatTotal.IsEmpty ||
				!container.UsedPartTax.IsEmpty)
			{
				return false;
			}
			return true;
		}

		protected override bool Validate(ValidationInputContainer container)
		{
			// calculate net via the two tax rates
			var net1 = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate1);
			var net1Alternative = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate1Alternative);

			var net2 = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate2);
			var net2Alternative = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate2Alternative);

			// For example, Net1 0 and Net2 0 with NetTotal 120 and Net3 20 give diffNet 100,
			// because a zero or null sum falls back to NetTotal before Net3 is subtracted.
			var diffNet = (container.Net1.ValueNotNullOrDefault + container.Net2.ValueNotNullOrDefault);
			// Use net total as reference if no nets were calculated
			if (!diffNet.HasValue || diffNet.Value == decimal.Zero)
				diffNet = container.NetTotal.Value;
			diffNet = diffNet - container.Net3.ValueNotNullOrDefault;

            if (diffNet.HasValue)
			{
				// check the two alternatives
				var tax1Correct = net1.IsSimilar(diffNet, this.Config.SumTolerance) ||
					net1Alternative.IsSimilar(diffNet, this.Config.SumTolerance);
				var tax2Correct = net2.IsSimilar(diffNet, this.Config.SumTolerance) ||
					net2Alternative.IsSimilar(diffNet, this.Config.SumTolerance);
				// The line-item lookup comes after the rate checks but before any write, so more
				// than one entry from GetTaxRates ends the step with no changes.
				var lineItemTable = container.GetLineItemTable("Invoice Line Items");
				if (lineItemTable != null)
				{
					var taxRates = lineItemTable.Rows.GetTaxRates();
					if (taxRates.Count > 1)
						return false;
				}
				// if the taxRate1 and taxRate2 can be used then, there is an hidden error
				// so simply do nothing
				if (tax1Correct && tax2Correct) { return false; }

				// if only one is correct use this one to correct the total values
				if (tax1Correct || tax2Correct)
				{
					if (container.GrossTotal.HasValue)
					{
						// Only when GrossTotal comes from a training source, Net3 is empty and
						// diffNet is nonzero is Net3 set to gross minus diffNet minus VatTotal;
						// for example, gross 140, diffNet 100 and VAT 19 give Net3 21.
						var isTraining = container.GrossTotal.RecognitionSource.IsTraining();
						if (isTraining)
						{
							if (container.Net3.IsEmpty && diffNet.Value != Decimal.Zero)
							{
								container.Net3.Value = container.GrossTotal.ValueOrCalculatedValue - diffNet.Value - container.VatTotal.Value;
							}
						}
					}
				}

				// At most one of these two branches runs, because the case where both rates fit
				// has already returned. NetTotal is rebuilt as diffNet plus Net3, so after a
				// training fill it includes the newly derived Net3.
				if (tax1Correct)
				{
					container.Vat1.Value = container.VatTotal.Value;
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Net1.Value = diffNet.Value;
					container.Net1.Validity = ValidityContainer.SafeByCalculation;
					container.Net3.Value = container.Net3.ValueNotNullOrDefault;
					container.Net3.Validity = ValidityContainer.SafeByCalculation;
					container.NetTotal.Value = diffNet + container.Net3.ValueNotNullOrDefault;
					container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
					return true;
				}
				if (tax2Correct)
				{
					container.Vat2.Value = container.VatTotal.Value;
					container.Vat2.Validity = ValidityContainer.SafeByCalculation;
					container.Net2.Value = diffNet.Value;
					container.Net2.Validity = ValidityContainer.SafeByCalculation;
					container.Net3.Value = container.Net3.ValueNotNullOrDefault;
					container.Net3.Validity = ValidityContainer.SafeByCalculation;
					container.NetTotal.Value = diffNet + container.Net3.ValueNotNullOrDefault;
					container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
					return true;
				}
			}
			return false;
		}
	}
}
