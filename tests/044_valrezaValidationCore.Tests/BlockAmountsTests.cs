/*
 * Runs the wage-class check on a single K2 block row and three wage rows, then expects each wage
 * row to be labelled K2 with a safe net total.
 */
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Validations.Expertise.BlockAmounts;
using Xunit;

public class BlockAmountsTests
{
    private static ValidationInputTable Table(string name, params ValidationInputRow[] rows)
    {
        var table = new ValidationInputTable(name);
        foreach (var row in rows) table.Rows.Add(row);
        return table;
    }

    private static ValidationInputRow Row(string category, decimal? count, decimal? total)
    {
        // Builds on ValidationCoreTests.Row with null as its second value and then sets the
        // category label.
        var row = ValidationCoreTests.Row(count, null, total);
        row.Category.Value = category;
        return row;
    }

    [Fact]
    public void SingleKClassBlockTakesTheRowsLabelledWithItsDigitAndTheUncategorisedRows()
    {
        var input = new ValidationInputContainer();
        input.SumWages.Value = 300m;
        input.LineItemTables.Add(Table("ArbeitslohnESK", Row("K2", 30m, 300m)));
        // The three wage rows of 100 each sum to 300, which equals both the K2 row's total and
        // SumWages.
        input.LineItemTables.Add(Table("Arbeitslohn", Row("2", 10m, 100m), Row("2", 10m, 100m), Row(null, 10m, 100m)));
        var check = new WageLineItemsEqualWageClass();
        check.Initialize(ValidationCoreTests.CreateConfig());

        var rows = check.Execute(input).GetLineItemTable("Arbeitslohn").Rows;

        Assert.All(rows, row => Assert.Equal("K2", row.Category.Value));
        Assert.All(rows, row => Assert.True(row.TotalPriceNetAfterDiscount.Validity.IsSafe()));
    }
}
