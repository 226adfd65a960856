/*
 * Runs the validation core against a small in-memory ERP and against kernel services that are
 * answered by proxies. Each test builds a ValidationInputContainer with the Invoice, Row and
 * InvoiceWithLineItems helpers. It then runs an executer or a single check initialized through
 * CreateConfig, and asserts the validity states and computed values that come back. CreateConfig
 * rebinds the translation service and the validation repository in the shared kernel before it
 * builds the default configuration, so every check initialized with it works against the Erp fake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Validation.Core;
using valreza.Validation.Core.Validations;
using valreza.Validation.IRepositories;
using Xunit;

public class ValidationCoreTests
{
    // The customer ERP as 045 reads it from SQL Server: one order, one vehicle, one booking code.
    private class Erp : ValidationRepositoryBase
    {
        public Erp() { _intialized = true; }
        public override bool CanCheckOrderNo => true;
        /// <summary>
        /// Only order number "4711" is known: it comes back with sender 70001 and a net total of
        /// 100, and any other number gives null.
        /// </summary>
        public override OrderData GetByOrderNo(string orderNo) =>
            orderNo == "4711" ? new OrderData(new ValueRow("OrderData", orderNo, 1)) { OrderNumber = orderNo, SenderNumber = "70001", TotalAmountNet = 100m } : null;
        /// <summary>
        /// Only the plate "M-AB 123" together with mileage 42000 counts as a vehicle's mileage;
        /// every other pair gives false.
        /// </summary>
        public override bool IsMileageOfVehicle(string licensePlateNo, int mileage) => licensePlateNo == "M-AB 123" && mileage == 42000;
        /// <summary>
        /// The chained conditional maps booking code 4400 to 19 and "----" to 7, and any other code
        /// to null.
        /// </summary>
        public override decimal? GetTaxRateByBookingCode(string bookingCode) => bookingCode == "4400" ? 19m : bookingCode == "----" ? 7m : (decimal?)null;
    }

    // A kernel service answered by a function of the method name and arguments.
    private class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its argument array, and whatever it returns
        /// becomes the call's return value.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call made on the transparent proxy arrives here as a method-call message.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type return is replaced by that type's default, so a bool
            // method answered with null returns false. Void is excluded because it has no instance
            // to create.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // The arguments are handed back exactly as they came in, so out and ref parameters
            // stay unchanged.
            return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
        }
        public static void Bind(Func<string, object[], object> answer)
        {
            // Rebinds T to one shared proxy instance, so every resolution of T after this call
            // reaches the given answer function until T is rebound.
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
        }
    }

    /// <summary>
    /// The two rebinds come before CreateDefault, so anything resolved from the kernel afterwards
    /// is the plain translation service and the Erp fake. The base rates 19 and 7 are the two rates
    /// that the invoice amounts in these tests are built around.
    /// </summary>
    internal static ValidationConfigContainer CreateConfig()
    {
        Kernel.Instance.Rebind<ITranslationService>().ToConstant(new TranslationService());
        Kernel.Instance.Rebind<IValidationRepository>().ToConstant(new Erp());
        var config = ValidationConfigContainer.CreateDefault(new Profile());
        config.BaseTaxRate1 = 19;
        config.BaseTaxRate2 = 7;
        return config;
    }

    internal static ValidationExecuter CreateExecuter()
    {
        // Each call builds a new executer with a new configuration, so no state carries over from
        // one test's executer to the next.
        var executer = new ValidationExecuter();
        executer.Initialize(CreateConfig());
        return executer;
    }

    /// <summary>
    /// NetTotal is always the sum of both nets, with null counted as zero. Net1 is set only when a
    /// second net is given, so a one-rate invoice carries its net only as NetTotal. For example,
    /// Invoice(100, 19, null, null, 119) gives NetTotal 100, Net1 null, Vat1 19 and GrossTotal 119.
    /// </summary>
    private static ValidationInputContainer Invoice(decimal? net1, decimal? vat1, decimal? net2, decimal? vat2, decimal gross)
    {
        var input = new ValidationInputContainer();
        input.Doctype.Value = "Rechnung";
        input.NetTotal.Value = (net1 ?? 0) + (net2 ?? 0);
        input.Net1.Value = net2 == null ? null : net1;
        input.Vat1.Value = vat1;
        input.Net2.Value = net2;
        input.Vat2.Value = vat2;
        input.GrossTotal.Value = gross;
        return input;
    }

    /// <summary>
    /// Each row gets a new Guid and the AmountOfGoods category, and its three amounts keep their
    /// default validity.
    /// </summary>
    internal static ValidationInputRow Row(decimal? count, decimal? unitPrice, decimal? total)
    {
        var row = new ValidationInputRow(Guid.NewGuid());
        row.Category.Value = "AmountOfGoods";
        row.Count.Value = count;
        row.SinglePriceNetAfterDiscount.Value = unitPrice;
        row.TotalPriceNetAfterDiscount.Value = total;
        return row;
    }

    /// <summary>
    /// The header is a consistent one-rate invoice (100 net, 19 VAT, 119 gross). The rows go into a
    /// table named "Invoice Line Items", the name the tests use to find them in the result.
    /// </summary>
    private static ValidationInputContainer InvoiceWithLineItems(params ValidationInputRow[] rows)
    {
        var input = Invoice(100m, 19m, null, null, 119m);
        var table = new ValidationInputTable("Invoice Line Items");
        foreach (var row in rows) table.Rows.Add(row);
        input.LineItemTables.Add(table);
        return input;
    }

    [Fact]
    public void AmountsOfOneTaxRateAreConfirmedWhenNetVatAndGrossAgree()
    {
        // Net1 is null in the input, so the asserted 100 must come from NetTotal during
        // validation.
        var result = CreateExecuter().ValidateAmounts(Invoice(100m, 19m, null, null, 119m), ValidationEnvironment.Recognition);

        Assert.True(result.GrossTotal.Validity.IsSafe());
        Assert.True(result.Vat1.Validity.IsSafe());
        Assert.Equal(100m, result.Net1.Value);
    }

    [Fact]
    public void AmountsAtNineteenAndSevenPercentAreConfirmedButAWrongGrossIsNot()
    {
        var executer = CreateExecuter();

        // 100 + 19 + 50 + 3.50 = 172.50 agrees. The second gross is 10 higher and agrees with
        // nothing.
        var right = executer.ValidateAmounts(Invoice(100m, 19m, 50m, 3.50m, 172.50m), ValidationEnvironment.Recognition);
        var wrong = executer.ValidateAmounts(Invoice(100m, 19m, 50m, 3.50m, 182.50m), ValidationEnvironment.Recognition);

        Assert.True(right.GrossTotal.Validity.IsSafe());
        Assert.True(right.Net2.Validity.IsSafe());
        Assert.False(wrong.GrossTotal.Validity.IsSafe());
    }

    [Fact]
    public void LineItemTotalsAreConfirmedByQuantityTimesUnitPriceAndAWrongTotalIsNot()
    {
        // The first row holds, since 2 × 25 = 50. The second claims 51 where 1 × 50 = 50.
        var input = InvoiceWithLineItems(Row(2m, 25m, 50m), Row(1m, 50m, 51m));

        var rows = CreateExecuter().ValidateLineItems(input).GetLineItemTable("Invoice Line Items").Rows;

        Assert.True(rows[0].TotalPriceNetAfterDiscount.Validity.IsSafe());
        Assert.False(rows[1].TotalPriceNetAfterDiscount.Validity.IsSafe());
    }

    [Fact]
    public void LineItemTaxRateIsTakenFromTheErpByBookingCodeUnlessTheCodeIsInvalid()
    {
        // The Erp gives 19 for code 4400, so the first row's rate is expected to be taken over and
        // confirmed.
        var booked = Row(2m, 25m, 50m);
        booked.BookingCode.Value = "4400";
        var invalid = Row(1m, 50m, 50m);
        // The Erp would answer 7 for "----", but the test expects that rate not to be applied.
        invalid.BookingCode.Value = "----";
        var input = InvoiceWithLineItems(booked, invalid);
        input.IsFinal = false;

        var rows = CreateExecuter().Validate(input, ValidationCategory.Buchhaltung).GetLineItemTable("Invoice Line Items").Rows;

        Assert.Equal(19m, rows[0].TaxRate.Value);
        Assert.True(rows[0].TaxRate.Validity.IsSafe());
        Assert.NotEqual(7m, rows[1].TaxRate.Value);
    }

    [Fact]
    public void LiveCalculationSumsTheLineItemsIntoTheNetTotal()
    {
        var calculation = new CalculationExecuter();
        calculation.Initialize(CreateConfig());
        // The two row totals, 50 + 50, give exactly the Net1 of 100.
        var input = InvoiceWithLineItems(Row(2m, 25m, 50m), Row(1m, 50m, 50m));
        input.Net1.Value = 100m;

        var result = calculation.CalculateLineItemAmountRelations(input);

        Assert.Equal(100m, result.NetTotal.CalculatedValue);
        Assert.True(result.NetTotal.CalculatedValidatedState.IsSafe());
    }

    [Fact]
    public void LiveCalculationFillsAnEmptyTotalFromUserPriceAndCountRoundedToCents()
    {
        var calculation = new CalculationExecuter();
        calculation.Initialize(CreateConfig());
        // The row is built with a total and then emptied, so the calculation has to fill it. Count
        // and unit price are both marked as user-validated.
        var row = Row(3m, 12.345m, 0m);
        row.TotalPriceNetAfterDiscount.Value = null;
        row.Count.Validity = row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.ValidatedByUser;

        var result = calculation.CalculateLineItemAmountRelations(InvoiceWithLineItems(row));

        // 3 × 12.345 = 37.035, which the test expects to be rounded to 37.04.
        Assert.Equal(37.04m, result.GetLineItemTable("Invoice Line Items").Rows[0].TotalPriceNetAfterDiscount.Value);
    }

    [Fact]
    public void LiveCalculationCountsRowsWithoutCategoryAndDiscountsGivenOnlyAsARate()
    {
        var calculation = new CalculationExecuter();
        calculation.Initialize(CreateConfig());
        // The uncategorized row still adds its 50. The discounted row is 3 × 20 = 60 less 10 %,
        // which is 54. So the net is 50 + 54 = 104 and the discount is 60 − 54 = 6.
        var plain = Row(2m, 25m, 50m);
        plain.Category.Value = null;
        var discounted = Row(3m, 20m, 54m);
        discounted.DiscountRate.Value = 10m;

        var result = calculation.CalculateLineItemAmountRelations(InvoiceWithLineItems(plain, discounted));

        Assert.Equal(104m, result.NetTotal.CalculatedValue);
        Assert.Equal(6m, result.SumDiscount.CalculatedValue);
    }

    [Fact]
    public void LineItemSumCalculatorFindsTheRowsThatAddUpToTheTotal()
    {
        var calculator = new LineItemSumCalculator();

        // Only 12.50 + 40 reaches 52.50. With 1000 no subset adds up, and the result is null.
        var rows = calculator.CheckPossibleSums(new List<decimal?> { 12.50m, 40m, 7.25m, 99m }, 52.50m);

        Assert.Equal(new[] { 12.50m, 40m }, rows.OrderBy(x => x).ToArray());
        Assert.Null(calculator.CheckPossibleSums(new List<decimal?> { 12.50m, 40m }, 1000m));
    }

    [Fact]
    public void LineItemSumCalculatorSearchesPastTheTenthLineItem()
    {
        // Each amount is 100 plus 0.02 times a distinct power of two, so every subset has its own
        // cents part. Any three amounts already exceed 300. The target 100.02 + 181.92 = 281.94
        // can therefore only be reached by the first and the thirteenth amounts together.
        var amounts = Enumerable.Range(0, 13).Select(i => (decimal?)(100m + 0.02m * (1 << i))).ToList();

        var rows = new LineItemSumCalculator().CheckPossibleSums(amounts, amounts[0] + amounts[12]);

        Assert.Equal(new[] { amounts[0].Value, amounts[12].Value }, rows.OrderBy(x => x).ToArray());
    }

    [Fact]
    public void SafeTotalsConfirmAReadVatTotalOnlyWhenItIsTheirDifference()
    {
        // With net 100 and gross 119 both user-validated, a read VAT of 19 is their difference and
        // 20 is not.
        foreach (var vat in new[] { 19m, 20m })
        {
            var check = new CalculateMissingValuesBySafeValues();
            check.Initialize(CreateConfig());
            var input = Invoice(100m, null, null, null, 119m);
            input.VatTotal.Value = vat;
            input.GrossTotal.Validity = input.NetTotal.Validity = ValidityContainer.ValidatedByUser;

            var result = check.Execute(input);

            Assert.Equal(vat == 19m, result.VatTotal.Validity.IsSafe());
        }
    }

    [Fact]
    public void ExpendituresOnlyInvoiceWithAWrongGrossFlagsItsAmounts()
    {
        var check = new AllNetTax19ExpendituresOnly();
        check.Initialize(CreateConfig());
        // A 100 net at 19 % would give a gross of 119, so the gross of 110 is expected to fail as
        // mandatory together with Net3.
        var input = Invoice(100m, null, null, null, 110m);
        input.Net1.Value = 100m;
        input.Net3.Value = 100m;

        var result = check.Execute(input);
        // The helper leaves Net1 null on a one-rate invoice, so this second input carries only
        // Net3 and the net total.
        var netOnly = Invoice(100m, null, null, null, 110m);
        netOnly.Net3.Value = 100m;
        var netOnlyCheck = new TotalNetExpendituresOnly();
        netOnlyCheck.Initialize(CreateConfig());

        Assert.True(result.Gross.MandatoryValidationFailed);
        Assert.True(result.Net3.MandatoryValidationFailed);
        Assert.True(netOnlyCheck.Execute(netOnly).Gross.MandatoryValidationFailed);
    }

    [Fact]
    public void FormalCheckFlagsAnInvoiceDateOlderAndAPerformanceDateLaterThanTheAllowedDays()
    {
        var input = Invoice(100m, 19m, null, null, 119m);
        input.IsFinal = false;
        // The invoice date is 400 days in the past and the performance date 400 days ahead. The
        // test expects the first to be Wrong and the second only Unsafe, while the consistent
        // amounts stay safe.
        input.InvoiceDate.Value = DateTime.Today.AddDays(-400);
        input.PerformanceDate.Value = DateTime.Today.AddDays(400);

        var result = CreateExecuter().Validate(input, ValidationCategory.Postverteiler);

        Assert.Equal(ValidityState.Wrong, result.InvoiceDate.Validity.State);
        Assert.Equal(ValidityState.Unsafe, result.PerformanceDate.Validity.State);
        Assert.True(result.GrossTotal.Validity.IsSafe());
    }

    [Fact]
    public void RowMatchingWithIfUniqueTakesARowOnlyWhenTheListedColumnsAgree()
    {
        Kernel.Instance.Rebind<ITranslationService>().ToConstant(new TranslationService());
        var suppliers = new[] { "70001", "70001" };
        var orders = new valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList { Columns = new List<ValueListColumn> { new ValueListColumn { ColumnName = "Supplier", ColIndex = 1 } } };
        var orderField = new Field { InternalName = "OrderNo", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueLists = new List<IValueList> { orders } };
        // The lambda reads the suppliers variable on every call, so the reassignment further down
        // changes the rows this cache returns. Rows are named "B0", "B1" and so on, each with its
        // Supplier column set, and every other method answers null.
        var cache = new ServiceFake<IDatabaseSearchCacheList>((m, a) => m != "GetByValueRowSearchContainer" ? null
            : suppliers.Select((supplier, i) => { var row = new ValueRow("Orders", "B" + i, 1, i.ToString()); row.RowData["Supplier"] = supplier; return (IValueRow)row; }).ToArray()).GetTransparentProxy();
        // The helper returns the same cache proxy whatever is asked of it.
        ServiceFake<IDatabaseSearchCacheHelper>.Bind((m, a) => cache);
        // Only a first argument of "OrderNo" yields the order field with its single Supplier
        // column; every other call gives null.
        ServiceFake<IFieldService>.Bind((m, a) => Equals(a[0], "OrderNo") ? orderField : null);
        ServiceFake<ILogService>.Bind((m, a) => null);
        var input = new ValidationInputContainer();
        input.InvoiceNumber.Value = "R-1";
        var rowMatching = new RowMatching();

        // Both rows name supplier 70001, so IFUNIQUE(Supplier) agrees and a row is taken.
        Assert.Equal("70001", rowMatching.GetValueRow(input, 1, "InvoiceNumber,IFUNIQUE(Supplier)", "OrderNo", new Profile())?.TryGetRowData<string>("Supplier"));
        Assert.NotNull(rowMatching.GetValueRow(input, 1, "USEFIRST InvoiceNumber&IFUNIQUE(Supplier)", "OrderNo", new Profile()));
        suppliers = new[] { "70001", "70002" };
        // Now the two rows disagree on the supplier, so no row is taken.
        Assert.Null(rowMatching.GetValueRow(input, 1, "InvoiceNumber,IFUNIQUE(Supplier)", "OrderNo", new Profile()));
    }

    [Fact]
    public void FormalCheckTextCollectsTheResultTextOfEachCheck()
    {
        var document = new RecognitionDocument();
        // The sender check is present only through its text result, while the date check is
        // present through its status "true".
        document.AddFinalResult("Absender Text", new RecognitionResult { FieldName = "Absender Text", InternalNameOfField = "FormalCheckSenderExistsText", Text = "Absender fehlt" });
        document.AddFinalResult("Datum Status", new RecognitionResult { FieldName = "Datum Status", InternalNameOfField = "FormalCheckInvoiceDateExistsStatus", Text = "true" });
        var checks = new Dictionary<string, string> { { "FormalCheckSenderExistsStatus", "Absender" }, { "FormalCheckInvoiceDateExistsStatus", "Datum" } };

        var text = new valreza.Validation.Core.Input.FormalCheckTextBuilder().GetFormalCheckTexts(document, checks);

        // The expected text lists the results in the order the dictionary was filled, joined by a
        // comma. The passed date check shows the success translation key.
        Assert.Equal("Absender fehlt," + TranslationKeys.Pruefung_Erfolgreich, text);
    }

    [Fact]
    public void FactualCheckFindsTheOrderInTheErpAndConfirmsSenderAndAmount()
    {
        var input = Invoice(100m, 19m, null, null, 119m);
        input.SenderNumber.Value = "70001";
        // Sender 70001 and net 100 match the Erp's order 4711. On failure, the message lists every
        // state field as name=value/message.
        input.OrderNo.Value = new ValueRow("OrderData", "4711", 1);

        var result = CreateExecuter().Validate(input, ValidationCategory.Postverteiler);

        Assert.True("OK" == result.OrderCheckStatus.Value, string.Join(" ", result.OrderCheck.GetStateFields().Select(f => f.Name + "=" + f.Value + "/" + f.Validity.Message)));
    }

    [Fact]
    public void AccountingRowsAreCheckedByTheirTaxRate()
    {
        // Each accounting row is 100 net at 19 %. A gross of 119 is expected to be confirmed, and
        // a gross of 120 to be marked Wrong.
        var input = Invoice(200m, 38m, null, null, 238m);
        input.IsFinal = false;
        var table = new ValidationInputTable("AccountingTable");
        foreach (var gross in new[] { 119m, 120m })
        {
            var row = new ValidationInputRow(Guid.NewGuid());
            row.PostingNet.Value = 100m;
            row.PostingGross.Value = gross;
            row.TaxRate.Value = 19m;
            table.Rows.Add(row);
        }
        input.LineItemTables.Add(table);

        var rows = CreateExecuter().Validate(input, ValidationCategory.Buchhaltung).GetLineItemTable("AccountingTable").Rows;

        Assert.True(rows[0].PostingGross.Validity.IsSafe());
        Assert.Equal(ValidityState.Wrong, rows[1].PostingGross.Validity.State);
    }

    [Fact]
    public void RemittanceAdviceTotalsAgreeWithTheCashDiscount()
    {
        var input = new ValidationInputContainer();
        input.Doctype.Value = "Zahlungsavis";
        // 1000 minus the cash discount of 20 gives the stated 980.
        input.TotalAvisGrossBeforeCashDiscount.Value = 1000m;
        input.TotalAvisPositionCashDiscount.Value = 20m;
        input.TotalAvisGrossAfterCashDiscount.Value = 980m;

        var result = CreateExecuter().Validate(input, ValidationCategory.Zahlungsavis);

        Assert.True(result.TotalAvisGrossAfterCashDiscount.Validity.IsSafe());
    }

    [Fact]
    public void VehicleMileageIsConfirmedByTheErp()
    {
        var mileage = new VehicleMileage();
        mileage.Initialize(CreateConfig());
        var input = new ValidationInputContainer();
        // The Erp confirms mileage only for "M-AB 123" at 42000, so the test expects the semicolon
        // in the read plate not to stop the match.
        input.LicensePlateNo.Value = "M-AB;123";
        input.LicensePlateNo.Validity = ValidityContainer.SafeByDatabase;
        input.Mileage.Value = 42000m;

        var result = mileage.Execute(input);

        Assert.True(result.Mileage.Validity.IsSafe());
    }
}
