using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Buchhaltung.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static void Bind(Func<string, object[], object> answer) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
    }

    public class BuchhaltungTests
    {
        public BuchhaltungTests()
        {
            ServiceFake<ILogService>.Bind((m, a) => null);
        }

        [Fact]
        public void PaymentAdvicePostRecognitionSetsGrossAfterCashDiscountAndDelCredere()
        {
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" && (int)a[0] == 5 ? new Doctype { Name = "Zahlungsavis" } : null);
            var table = new LineItemDataTable("Avis Line Items", 1);
            table.Columns.Add("Brutto", "AvisPositionGrossBeforeCashDiscount", null, 1);
            table.Columns.Add("Skonto", "AvisPositionCashDiscount", null, 2);
            table.Columns.Add("Delkredere", "AvisPositionDelkredere", null, 3);
            table.Columns.Add("Zahlbetrag", "AvisPositionGrossAfterCashDiscount", null, 4);
            var row = new LineItemDataRow();
            table.Rows.Add(row);
            row.GetOrCreateCell("Brutto").Set("100,00", 100m);
            row.GetOrCreateCell("Skonto").Set("3,00", 3m);
            row.GetOrCreateCell("Delkredere").Set("2,00", 2m);
            var document = new RecognitionDocument();
            document.Results["Dokumenttyp"] = new RecognitionResult { DoctypeId = 5, Text = "Zahlungsavis" };
            document.PossibleDataTables[1] = new List<LineItemDataTable> { table };

            new AssemblyService().GetInterfaceObject<IPostRecognition>("valreza.Buchhaltung.PaymentAdvicePostRecognition, valreza.Buchhaltung")
                .Process(new RecognitionContainer(document));

            Assert.Equal(95m, row.GetOrCreateCell("Zahlbetrag").InternalValue);
        }

        [Fact]
        public void BookingCompletionEventsAreCreatedByTypeNameAsTheCompletionHostDoes()
        {
            var events = new AssemblyService().GetInterfaceObject<ICompletionEvents>("valreza.Buchhaltung.BookingCompletionEvents, valreza.Buchhaltung");
            Assert.IsAssignableFrom<CompletionEventBase>(events);
        }

        [Fact]
        public void CentDifferenceGoesToTheCellThatIsNotACleanRounding()
        {
            var table = new LineItemDataTable("Buchungen", 2);
            table.Columns.Add("Brutto", "PostingGross", null, 1);
            var cells = new[] { 10.00m, 3.333m, 5.00m }.Select(v =>
            {
                var row = new LineItemDataRow();
                table.Rows.Add(row);
                var cell = row.GetOrCreateCell("Brutto");
                cell.Set(v.ToString(), v);
                return cell;
            }).ToList();

            var corrected = new CentDiffernceSolver().SolveDifference(cells, 0.01m);

            Assert.Same(cells[1], corrected);
            Assert.Equal(3.343m, corrected.InternalValue);
            Assert.Equal(10.00m, cells[0].InternalValue);
        }

        // The booking sum's amount moves to the total's and keeps its sign: a credit note, and a positive total.
        [Theory]
        [InlineData(-100.00)]
        [InlineData(100.00)]
        public void CentDifferenceOfNegativeBookingsMovesTheirSumToTheTotal(decimal total)
        {
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" ? new Field { Id = ((string)a[0]).Length, Name = (string)a[0] } : null);
            var table = new LineItemDataTable("Buchungen", 2) { InternalName = "AccountingTable" };
            table.Columns.Add("PostingGross", "PostingGross", null, 1);
            foreach (var v in new[] { -33.33m, -33.33m, -33.33m })
            {
                var row = new LineItemDataRow();
                table.Rows.Add(row);
                row.GetOrCreateCell("PostingGross").Set(v.ToString(), v);
            }
            var document = new RecognitionDocument();
            document.Results["Gross"] = new RecognitionResult(RecognitionSource.SupplierLearning, 5, "Gross") { InternalValue = total };

            Assert.True(new CentDiffernceSolver().SolveDifference(document, table, 0.05m));
            Assert.Equal(-100.00m, table.GetColumnAmount("PostingGross"));
        }

        [Fact]
        public void BookingPeriodMovesToTheLastDayOfAnEarlierServiceMonth()
        {
            var period = BookingPeriodHelper.AdjustBookingPeriod(new DateTime(2024, 2, 10), new DateTime(2024, 5, 3), true, false);
            Assert.Equal(new DateTime(2024, 2, 29), period);
            Assert.Equal(new DateTime(2024, 5, 3), BookingPeriodHelper.AdjustBookingPeriod(new DateTime(2024, 6, 10), new DateTime(2024, 5, 3), true, false));
        }
        [Fact]
        public void BookingPeriodTakesTheServiceDateEndWhereTheProfileSaysSo()
        {
            var fields = new[] { "ServiceDate", "ServiceDateEnd", "InvoiceDate", "AccountingPeriod" }
                .Select((n, i) => new Field { Id = i + 1, Name = n, InternalName = n }).ToList();
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsForProfile" ? fields : null);
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_USE_SERVICEDATEEND_4_BOOKINGPERIOD, true);
            var dates = new DateTime?[] { new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), new DateTime(2024, 4, 5) };
            var container = new DocumentContainer();
            var recognized = new RecognitionDocument();
            for (int i = 0; i < dates.Length; i++)
            {
                container.GetOrCreateDocumentField(fields[i]).Set(dates[i]);
                recognized.GetOrCreateFinalResult(fields[i]).InternalValue = dates[i];
            }

            BookingPeriodHelper.AdjustBookingPeriod(container, profile);
            BookingPeriodHelper.AdjustBookingPeriod(recognized, profile, fields);

            Assert.Equal(dates[1], container.GetOrCreateDocumentField(fields[3]).InternalValue);
            Assert.Equal(dates[1], recognized.GetOrCreateFinalResult(fields[3]).InternalValue);
        }

        [Fact]
        public void TaxRateKeyOfARateIsTakenOnlyWhenAllBookingLinesOfThatRateAgree()
        {
            var table = new LineItemDataTable("Buchungen", 2);
            var rate = table.Columns.Add("Steuersatz", "TaxRate", null, 1);
            var key = table.Columns.Add("Steuerschluessel", "TaxRateKey", null, 2);
            LineItemDataRow AddLine(decimal taxRate, string taxRateKey)
            {
                var row = new LineItemDataRow();
                table.Rows.Add(row);
                row.GetOrCreateCell("Steuersatz").Set(taxRate.ToString(), taxRate);
                row.GetOrCreateCell("Steuerschluessel").Set(taxRateKey, new ValueRow("Steuerschluessel", taxRateKey, 1));
                return row;
            }
            AddLine(19m, "V19");
            AddLine(7m, "V7");
            AddLine(19m, "V19");
            var updater = new FieldByBookingTableUpdater();

            Assert.Equal("V19", updater.GetUniqueTaxRateKeyForTaxRate(table, 19m, key, rate).Key);
            AddLine(19m, "E19");
            Assert.Null(updater.GetUniqueTaxRateKeyForTaxRate(table, 19m, key, rate));
        }
    }
}
