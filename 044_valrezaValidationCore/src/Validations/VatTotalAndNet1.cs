using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Assigns the whole VatTotal to the first tax rate when Net1 matches the net implied by
	/// BaseTaxRate1 or its alternative.
	/// </summary>
	public class VatTotalAndNet1 : ValidationBase
	{
		public VatTotalAndNet1()
		{
			this.Name = "VatTotalAndNet1";
		}

		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// incorrect if vatTotal is not set or net 1 is not set
			if (container.VatTotal.IsEmpty ||
				container.Net1.IsEmpty)
			{
				return false;
			}
			return true;
		}

		protected override bool Validate(ValidationInputContainer container)
		{
			// calculate net via the tax rate
			var net1 = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate1);
			var net1Alternative = container.VatTotal.Value.CalcNetFromVat(this.Config.BaseTaxRate1Alternative);

			// The alternative rate counts only when it is configured.
			if (net1.IsSimilar(container.Net1.Value, this.Config.SumTolerance) ||
				(this.Config.BaseTaxRate1Alternative.HasValue && net1Alternative.IsSimilar(container.Net1.Value, this.Config.SumTolerance)))
			{
				// On a match NetTotal becomes Net1 plus any Net3, and Vat1 takes the whole
				// VatTotal, so no share is left for a second rate.
				container.Net1.Validity = ValidityContainer.SafeByCalculation;
				container.NetTotal.Value = container.Net1.Value + container.Net3.ValueNotNullOrDefault;
				container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
				container.Vat1.Value = container.VatTotal.Value;
				container.Vat1.Validity = ValidityContainer.SafeByCalculation;
				container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
				return true;
			}
			return false;
		}
	}
}
