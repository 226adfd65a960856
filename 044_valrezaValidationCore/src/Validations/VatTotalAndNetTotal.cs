/*
 * Decides which single tax rate explains the VAT total. VatTotal is turned into a net under rate
 * 1, rate 2 and their alternatives, and each result is compared with NetTotal minus any Net3. If
 * exactly one rate fits, its Vat and Net fields take the whole VAT and net and the totals are
 * marked safe. If both rates or neither fit, nothing changes.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
	public class VatTotalAndNetTotal : ValidationBase
	{
		public VatTotalAndNetTotal()
		{
			this.Name = "VatTotalAndNetTotal";
		}

		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// incorrect if vatTotal or netTotal are not set
			if (container.VatTotal.IsEmpty ||
				container.NetTotal.IsEmpty||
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

			// For example, NetTotal 150.00 with Net3 50.00 gives diffNet 100.00; a VatTotal of
			// 19.00 fits a rate if CalcNetFromVat yields a net within SumTolerance of 100.00.
			var diffNet = container.NetTotal.ValueNotNullOrDefault - container.Net3.ValueNotNullOrDefault;

			// check the two alternatives
			var tax1Correct = net1.IsSimilar(diffNet, this.Config.SumTolerance) ||
				net1Alternative.IsSimilar(diffNet, this.Config.SumTolerance);
			var tax2Correct = net2.IsSimilar(diffNet, this.Config.SumTolerance) ||
				net2Alternative.IsSimilar(diffNet, this.Config.SumTolerance);

			// When both rates fit, the net cannot decide between them, so the step makes no change
			// and returns false.
			if (tax1Correct && tax2Correct)
			{
				return false;
			}
			else if (tax1Correct)
			{
				container.Vat1.Value = container.VatTotal.Value;
				container.Vat1.Validity = ValidityContainer.SafeByCalculation;
				container.Net1.Value = diffNet;
				container.Net1.Validity = ValidityContainer.SafeByCalculation;
				// Net3 keeps its value if it has one and is otherwise set to 0, so it is marked
				// safe with a definite value.
				container.Net3.Value = container.Net3.Value ?? 0;
				container.Net3.Validity = ValidityContainer.SafeByCalculation;
				container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
				container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
				return true;
			}
			else if (tax2Correct)
			{
				container.Vat2.Value = container.VatTotal.Value;
				container.Vat2.Validity = ValidityContainer.SafeByCalculation;
				container.Net2.Value = diffNet;
				container.Net2.Validity = ValidityContainer.SafeByCalculation;
				container.Net3.Value = container.Net3.Value ?? 0;
				container.Net3.Validity = ValidityContainer.SafeByCalculation;
				container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
				container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
				return true;
			}
			return false;
		}
	}
}
