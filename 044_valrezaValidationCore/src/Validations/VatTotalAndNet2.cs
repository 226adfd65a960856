using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Assigns the whole VatTotal to the second tax rate when Net2 matches the net implied by
	/// BaseTaxRate2 or its alternative.
	/// </summary>
	public class VatTotalAndNet2 : ValidationBase
	{
		public VatTotalAndNet2()
		{
			this.Name = "VatTotalAndNet2";
		}

		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// incorrect if vatTotal is not set or net 2 is not set
			if (container.VatTotal.IsEmpty ||
				container.Net2.IsEmpty)
			{
				return false;
			}
			return true;
		}

		protected override bool Validate(ValidationInputContainer container)
		{
			// calculate net via the tax rate
			var net2 = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate2);
			var net2Alternative = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate2Alternative);

			// The alternative rate counts only when it is configured.
			if (net2.IsSimilar(container.Net2.Value, this.Config.SumTolerance) ||
				(this.Config.BaseTaxRate2Alternative.HasValue && net2Alternative.IsSimilar(container.Net2.Value, this.Config.SumTolerance)))
			{
				// On a match NetTotal becomes Net2 plus any Net3, and Vat2 takes the whole
				// VatTotal, so no share is left for the first rate.
				container.Net2.Validity = ValidityContainer.SafeByCalculation;
				container.NetTotal.Value = container.Net2.Value + container.Net3.ValueNotNullOrDefault;
				container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
				container.Vat2.Value = container.VatTotal.Value;
				container.Vat2.Validity = ValidityContainer.SafeByCalculation;
				container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
				return true;
			}
			return false;
		}
	}
}
