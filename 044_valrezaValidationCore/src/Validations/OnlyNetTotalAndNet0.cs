/*
 * Validates invoices where only Net3 and NetTotal carry values and Net1, Net2, GrossTotal and
 * NoDecimalPlaceDiffValue are empty; PreValidationCheck enforces that shape before Validate runs.
 * When both present values come from learning and agree within Config.SumTolerance, Validate
 * copies NetTotal into GrossTotal, marks all three fields SafeByCalculation and sets or checks
 * VatTotal, Net1, Vat1, Net2 and Vat2 against zero.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.IRepositories;

namespace valreza.Validation.Core.Validations
{
	public class OnlyNetTotalAndNet0 : ValidationBase
	{
		public OnlyNetTotalAndNet0()
		{
			Name = "OnlyNetTotalAndNet0";
		}

		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			if (!container.Net3.IsEmpty && !container.NetTotal.IsEmpty && container.Net1.IsEmpty
				&& container.Net2.IsEmpty && container.NoDecimalPlaceDiffValue.IsEmpty
				&& container.GrossTotal.IsEmpty) {
				return true;
			}

			return false;
		}

		protected override bool Validate(ValidationInputContainer container)
		{
			if (container.NetTotal.RecognitionSource.IsLearning() && container.Net3.RecognitionSource.IsLearning()) {
				if (container.NetTotal.Value.IsSimilar(container.Net3.Value, Config.SumTolerance)) {
					// Gross can equal net here because VatTotal is then set or checked against
					// zero below.
					container.GrossTotal.Value = container.NetTotal.Value;
					container.Net3.Validity = ValidityContainer.SafeByCalculation;
					container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;

					container.VatTotal.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance,
						ValidityContainer.SafeByCalculation);
					container.Net1.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance,
						ValidityContainer.SafeByCalculation);
					container.Vat1.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance,
						ValidityContainer.SafeByCalculation);
					container.Net2.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance,
						ValidityContainer.SafeByCalculation);
					container.Vat2.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance,
						ValidityContainer.SafeByCalculation);
				}
			}

			// Returns false even after the fields above were filled.
			return false;
		}

		/// <summary>
		/// Left empty, so no field is marked as failed by this validation.
		/// </summary>
		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
		}
	}
}
