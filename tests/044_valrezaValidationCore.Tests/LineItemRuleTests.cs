/*
 * Runs line-item rules of the validation engine on invoices built from ValidationCoreTests.Row. It
 * checks goodwill categories, discount calculation, the derivation of missing amounts, and the
 * search for row tax rates. Every test rebinds the one shared kernel through CreateConfig, so
 * parallel test runs are turned off for the whole assembly.
 */
using System.Linq;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core;
using valreza.Validation.Core.Validations;
using Xunit;

// The test classes rebind the one kernel, so they must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LineItemRuleTests
{
    /// <summary>
    /// Builds a Rechnung document with one line-item table, which the tests later fetch by its name
    /// through GetLineItemTable.
    /// </summary>
    private static ValidationInputContainer Invoice(params ValidationInputRow[] rows)
    {
        var input = new ValidationInputContainer();
        input.Doctype.Value = "Rechnung";
        var table = new ValidationInputTable("Invoice Line Items");
        foreach (var row in rows) table.Rows.Add(row);
        input.LineItemTables.Add(table);
        return input;
    }

    [Fact]
    public void GoodwillIsSetOnlyOnRowsWhoseTaxRateIsStillOpen()
    {
        var entered = ValidationCoreTests.Row(1m, 10m, 10m);
        entered.TaxRate.Value = 19m;
        entered.TaxRate.IsUserInput = true;
        var input = Invoice(entered, ValidationCoreTests.Row(1m, 10m, 10m), ValidationCoreTests.Row(1m, 30m, 30m));
        // The goodwill sum of 10 is matched by a 10 row whose tax rate is still open. The first
        // row is skipped because its rate was typed by the user, so the second row becomes Kulanz.
        input.SumGoodwill.Value = 10m;

        var rows = ValidationCoreTests.CreateExecuter().ValidateLineItems(input).GetLineItemTable("Invoice Line Items").Rows;

        Assert.Equal("AmountOfGoods", rows[0].Category.Value);
        Assert.True(rows[0].TaxRate.IsUserInput);
        Assert.Equal("Kulanz", rows[1].Category.Value);
    }

    [Fact]
    public void DiscountsGiveTheRateOfTheListPriceAndTheUnitPriceAfterDiscount()
    {
        var fixedDiscount = ValidationCoreTests.Row(1m, 80m, 80m);
        fixedDiscount.TotalPriceNetBeforeDiscount.Value = 100m;
        fixedDiscount.Discount1.Value = 20m;
        var rateOnly = ValidationCoreTests.Row(4m, null, null);
        rateOnly.SinglePriceNetBeforeDiscount.Value = 40m;
        rateOnly.DiscountRate.Value = 15m;

        var rows = ValidationCoreTests.CreateExecuter().ValidateLineItems(Invoice(fixedDiscount, rateOnly)).GetLineItemTable("Invoice Line Items").Rows;

        // The rate from the list price is (100 - 80) / 100 = 20 percent.
        Assert.Equal(20m, rows[0].DiscountRate.Value);
        // The list price 40 less 15 percent gives 40 × 0.85 = 34 as the calculated unit price
        // after discount.
        Assert.Equal(34m, rows[1].SinglePriceNetAfterDiscount.CalculatedValue);
    }

    [Fact]
    public void MissingUnitPricesAndQuantitiesAreDerivedPastARowWithAZeroUnitPrice()
    {
        var free = ValidationCoreTests.Row(null, 0m, 10m);
        var quantityMissing = ValidationCoreTests.Row(null, 5m, 20m);
        var listPriceOnly = ValidationCoreTests.Row(2m, null, null);
        listPriceOnly.SinglePriceNetBeforeDiscount.Value = 50m;
        var input = Invoice(free, quantityMissing, listPriceOnly);

        var rows = ValidationCoreTests.CreateExecuter().ValidateAmounts(input, ValidationEnvironment.Recognition).GetLineItemTable("Invoice Line Items").Rows;

        // The quantity is derived as 20 / 5 = 4, even though the row before it has a unit price of
        // 0.
        Assert.Equal(4m, rows[1].Count.Value);
        // Without any discount data, the unit price after discount equals the list price of 50.
        Assert.Equal(50m, rows[2].SinglePriceNetAfterDiscount.Value);
    }

    [Fact]
    public void RowTaxRatesAreFoundByTheUnroundedTaxWhenRoundedRowsMissTheStatedVat()
    {
        // Six rows of 2.50 net: each row's tax rounds up, while the stated VAT is that of the total.
        var atRate1 = Invoice(Enumerable.Range(0, 6).Select(_ => ValidationCoreTests.Row(1m, 2.50m, 2.50m)).ToArray());
        // At 19 percent each row's tax is 2.50 × 0.19 = 0.475, which rounds to 0.48, so six rows
        // give 2.88. The total gives 15.00 × 0.19 = 2.85, which is the stated VAT.
        atRate1.Vat1.Value = 2.85m;
        atRate1.TaxRate1.Value = 19m;
        var atRate2 = Invoice(Enumerable.Range(0, 6).Select(_ => ValidationCoreTests.Row(1m, 2.50m, 2.50m)).ToArray());
        // At 7 percent each row's tax is 0.175, which rounds to 0.18, so six rows give 1.08. The
        // total gives 15.00 × 0.07 = 1.05.
        atRate2.Vat2.Value = 1.05m;
        atRate2.TaxRate2.Value = 7m;
        // Each rule runs on its own after Initialize with a config, not through the executer.
        var findTax1 = new LineItemFindTax1();
        findTax1.Initialize(ValidationCoreTests.CreateConfig());
        var findTax2 = new LineItemFindTax2();
        findTax2.Initialize(ValidationCoreTests.CreateConfig());

        var rows1 = findTax1.Execute(atRate1).GetLineItemTable("Invoice Line Items").Rows;
        var rows2 = findTax2.Execute(atRate2).GetLineItemTable("Invoice Line Items").Rows;

        Assert.All(rows1, row => Assert.Equal(19m, row.TaxRate.Value));
        Assert.All(rows2, row => Assert.Equal(7m, row.TaxRate.Value));
    }
}
