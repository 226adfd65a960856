/*
 * Checks that ValidationRepositoryBase answers every query neutrally (false, null, empty) while a
 * derived source overrides nothing. Also checks how Key maps on ERP data: on OrderData it is the
 * order number itself, while DeliveryNoteData keeps Key separate from its number.
 */
using DataFromERP = valreza.Learning.Domain.Validation.FactualCheck.DataFromERP;
using valreza.Validation.IRepositories;
using valreza.Learning.Domain.Validation.FactualCheck;
using Xunit;

public class ValidationIRepositoriesTests
{
    /// <summary>
    /// Overrides nothing, so every answer below comes from the base class.
    /// </summary>
    private class SourceWithoutChecks : ValidationRepositoryBase { }

    [Fact]
    public void BaseRepositoryAnswersNeutrallyUntilASourceOverrides()
    {
        IValidationRepository repository = new SourceWithoutChecks();
        // Even after Initialize, the base reports Initialized as false.
        repository.Initialize(null, 1);

        Assert.False(repository.Initialized);
        Assert.False(repository.CanCheckOrderNo);
        Assert.False(repository.ArticleNumberExists("4711", out string description));
        Assert.Equal("", description);
        Assert.Null(repository.IsWorkBookingCode("BMW", "01"));
        Assert.Null(repository.GetTaxRateByBookingCode("01"));
        Assert.Equal(string.Empty, repository.GetSafeBookingCodeByManufacturer("BMW", "4711"));
        Assert.Null(repository.GetByOrderNo("A1"));
        Assert.Empty(repository.GetByDeliveryNoteNumber("L1"));
        Assert.Empty(repository.GetJobPositionDataByJobNumber("J1"));
    }

    [Fact]
    public void OrderKeyIsItsNumberWhileDeliveryNoteKeyStandsApart()
    {
        DataFromERP order = new OrderData { OrderNumber = "A1" };
        // Writing Key through the base-type reference changes OrderNumber, which shows the two are
        // one value.
        order.Key = "A2";
        Assert.Equal("A2", ((OrderData)order).OrderNumber);

        var note = new DeliveryNoteData { DeliveryNoteNumber = "L1", Key = "K1" };
        Assert.Equal("L1", note.DeliveryNoteNumber);
        Assert.Equal("K1", ((DataFromERP)note).Key);
    }
}
