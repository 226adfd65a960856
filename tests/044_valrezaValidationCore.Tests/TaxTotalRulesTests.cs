/*
 * Runs single total-amount rules, each after Initialize with a config whose third base tax rate is
 * 0. It checks which amounts end up confirmed, filled or flagged. The last test calls the static
 * sender-number comparison directly.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core;
using valreza.Validation.Core.Validations;
using valreza.Validation.Core.Validations.TotalAmounts;
using Xunit;

public class TaxTotalRulesTests
{
    private static ValidationInputContainer Run(ValidationBase rule, ValidationInputContainer input)
    {
        var config = ValidationCoreTests.CreateConfig();
        // With the third rate at 0, Net3 carries no VAT in the sums below.
        config.BaseTaxRate3 = 0;
        rule.Initialize(config);
        return rule.Execute(input);
    }

    [Fact]
    public void TotalsAtNineteenAndSevenPercentWithAnExemptAmountAreConfirmed()
    {
        var input = new ValidationInputContainer();
        input.Net1.Value = 100m;
        input.Vat1.Value = 19m;
        input.Net2.Value = 100m;
        input.Vat2.Value = 7m;
        input.Net3.Value = 5m;
        input.NetTotal.Value = 205m;
        // The gross is 100 + 19 + 100 + 7 + 5 = 231 and the net total is 100 + 100 + 5 = 205, so
        // both totals add up.
        input.Gross.Value = 231m;

        var result = Run(new TotalNet7Net19Net0Tax7Tax19(), input);

        Assert.True(result.Gross.Validity.IsSafe());
        Assert.False(result.NetTotal.MandatoryValidationFailed);
    }

    [Fact]
    public void VatTotalIsAssignedToTheFirstRateAndTheNetTotalKeepsTheExemptAmount()
    {
        var input = new ValidationInputContainer();
        input.Net1.Value = 100m;
        input.Net3.Value = 5m;
        input.NetTotal.Value = 105m;
        input.VatTotal.Value = 19m;

        // VatTotal 19 goes into Vat1, and NetTotal stays 105, including the exempt 5.
        var result = Run(new VatTotalAndNet1(), input);

        Assert.Equal(19m, result.Vat1.Value);
        Assert.Equal(105m, result.NetTotal.Value);
    }

    [Fact]
    public void AUserNetThatDiffersFromTheNetTotalIsNotSummedIntoTheNetTotal()
    {
        var input = new ValidationInputContainer();
        input.NetTotal.Value = 100m;
        input.Vat1.Value = 19m;
        input.UsedPartTax.Value = 10m;
        input.Net3.Value = 5m;
        // Gross 134 = 100 + 19 + 10 + 5. The user's Net1 of 90 is not added to NetTotal, which
        // stays 100.
        input.Gross.Value = 134m;
        input.Net1.Value = 90m;
        input.Net1.IsUserInput = true;

        var result = Run(new TotalNetTax19TaxUsedPartsExpenditures(), input);

        Assert.Equal(100m, result.NetTotal.Value);
    }

    [Fact]
    public void ACapturedOldPartsBaseThatIsNotTenTimesTheTenthIsNotConfirmed()
    {
        var input = new ValidationInputContainer();
        input.OldPartsTaxBaseAmountTenth.Value = 50m;
        input.UsedPartTax.Value = 9.50m;
        // UsedPartTax 9.50 is 19 percent of the tenth, 50, so it is confirmed. The tenth implies a
        // base of 500, so the 700 typed on the input screen stays unconfirmed.
        input.OldPartsTaxBaseAmount.Value = 700m;
        input.OldPartsTaxBaseAmount.RecognitionSource = RecognitionSource.InputScreen;

        var result = Run(new OldPartsTaxBaseAmountTenthValidation(), input);

        Assert.True(result.UsedPartTax.Validity.IsSafe());
        Assert.False(result.OldPartsTaxBaseAmount.Validity.IsSafe());
    }

    [Fact]
    public void SenderNumbersWithoutDigitsAreNotTakenForTheSameSender()
    {
        // Sender numbers without any digits are never taken as equal, while K1234 and 1234 agree
        // in their digits.
        Assert.False(SenderNoEqualityCheck.IsSenderEqual("MUELLER", "SCHMIDT", null, null, out _, out _));
        Assert.True(SenderNoEqualityCheck.IsSenderEqual("K1234", "1234", null, null, out _, out _));
    }
}
