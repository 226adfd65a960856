/*
 * Tests the Valtavex plug-in in two ways. A table of document numbers and dates checks that
 * ValtavexNormalisation.Normalize produces the year-dash-number form. Two facts then build
 * recognition documents with line-item tables and load the post-processing and post-recognition
 * modules by type name through AssemblyService, then check the cells those modules fill.
 * IFieldService is rebound in the shared Ninject kernel to a ServiceFake proxy, so the
 * post-processing module gets its field definitions from the test's delegate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace Valtavex.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its argument array; whatever it returns becomes
        /// the result of the call on the proxy.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// The transparent proxy routes every call on T into Invoke, so this object is what gets
        /// bound in place of the real service.
        /// </summary>
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // Wraps the delegate's answer as the return value, with no out arguments, and keeps
            // the caller's logical call context and call message.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class ValtavexTests
    {
        // Cases of the first commit's ValtavexNormalisationTest (NUnit); "" means DateTime.MinValue.
        [Theory]
        [InlineData("2015-2334567", "2015-2334567", "")]
        [InlineData("2017-23345678", "2017-23345678", "")]
        [InlineData("1236542015-2334567", "2015-2334567", "")]
        [InlineData("20152334567", "2015-2334567", "")]
        [InlineData("2334567", "2015-2334567", "2015-01-01")]
        [InlineData("23345678", "2017-23345678", "2017-01-01")]
        [InlineData("201723701234", "2017-23701234", "2017-03-10")]
        [InlineData("2019107119", "2019107119", "2019-08-20")]
        [InlineData("1234", "1234", "2019-08-20")]
        public void NormalizeBuildsYearDashNumber(string belegnummer, string expected, string date)
        {
            // A blank date column becomes DateTime.MinValue, so those rows give Normalize no
            // usable year. For example, "20152334567" without a date is expected as
            // "2015-2334567", while "2334567" with 2015-01-01 is expected to take its year from
            // the date.
            var actual = new ValtavexNormalisation().Normalize(belegnummer, string.IsNullOrWhiteSpace(date) ? DateTime.MinValue : DateTime.Parse(date));
            Assert.Equal(expected, actual);
        }

        /// <summary>
        /// Builds a table whose columns have the same display and internal name, with column ids
        /// counting up from 1 in argument order.
        /// </summary>
        private static LineItemDataTable Table(string name, params string[] internalNames)
        {
            var table = new LineItemDataTable(name, 1);
            int id = 1;
            foreach (var n in internalNames) table.Columns.Add(n, n, null, id++);
            return table;
        }

        private static LineItemDataRow Row(LineItemDataTable table)
        {
            // The row is added to the table before it is returned, so callers fill cells of a row
            // the table already holds.
            var row = new LineItemDataRow();
            table.Rows.Add(row);
            return row;
        }

        [Fact]
        public void PostProcessingFillsOnlyBlankLineCellsFromHeader()
        {
            var noField = new Field { Id = 1, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" };
            var dateField = new Field { Id = 2, Name = "Rechnungsdatum", InternalName = "InvoiceDate" };
            // Rebind replaces any earlier IFieldService binding. The fake answers
            // GetFieldByInternalName for the two header fields and returns null for every other
            // name and method.
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) =>
                m == "GetFieldByInternalName" ? ((string)a[0] == "InvoiceNumber" ? noField : (string)a[0] == "InvoiceDate" ? dateField : null) : null).Service);
            var document = new RecognitionDocument();
            var date = new DateTime(2017, 3, 10);
            document.AddFinalResult(noField, new RecognitionResult { FieldId = 1, FieldName = "Rechnungsnummer", Text = "2017-23701234", InternalValue = "2017-23701234" });
            document.AddFinalResult(dateField, new RecognitionResult { FieldId = 2, FieldName = "Rechnungsdatum", Text = "10.03.2017", InternalValue = date });
            var table = Table("Invoice Line Items", "UserDefined1", "UserDefined2");
            // This row has no cells of its own, so both line columns are blank.
            var blank = Row(table);
            var own = Row(table);
            // This row already has a document number, which post-processing must not overwrite.
            own.GetOrCreateCell("UserDefined1").Set("2016-2366465", "2016-2366465");
            document.AddFinalTable(table);

            // Process receives the header results for number and date and the final line table
            // holding both rows.
            new AssemblyService().GetInterfaceObject<IRecognitionModule>("Valtavex.ValtavexPostProcessing, Valtavex").Process(document, new Profile());

            // The blank row takes both header values. The number is compared by text and the date
            // by its internal DateTime.
            Assert.Equal("2017-23701234", blank.GetOrCreateCell("UserDefined1").Text);
            Assert.Equal(date, blank.GetOrCreateCell("UserDefined2").InternalValue);
            // The row keeps its own number but still gets the header date text in its empty date
            // cell.
            Assert.Equal("2016-2366465", own.GetOrCreateCell("UserDefined1").Text);
            Assert.Equal("10.03.2017", own.GetOrCreateCell("UserDefined2").Text);
        }

        [Fact]
        public void PostRecognitionNormalisesLineNumbersAndComputesCreditNoteNetTotal()
        {
            // TotalPrice starts empty and is expected to be computed from TotalPriceGross and
            // Discount.
            var table = Table("Invoice Line Items", "UserDefined1", "UserDefined2", "TotalPrice", "TotalPriceGross", "Discount");
            var row = Row(table);
            row.GetOrCreateCell("UserDefined1").Set("2334567", "2334567");
            row.GetOrCreateCell("UserDefined2").Set("01.01.2015", new DateTime(2015, 1, 1));
            row.GetOrCreateCell("TotalPriceGross").Set("100", 100m);
            row.GetOrCreateCell("Discount").Set("-5", -5m);
            var document = new RecognitionDocument();
            // The table is put under key 1 of PossibleDataTables, not added as a final table,
            // because that is where this test expects post-recognition to read it.
            document.PossibleDataTables[1] = new List<LineItemDataTable> { table };

            // The container carries a supplier with customer supplier number "10005". The module
            // is loaded by its type name, as the runtime would load it.
            new AssemblyService().GetInterfaceObject<IPostRecognition>("Valtavex.ValtavexPostRecognition, Valtavex").Process(new RecognitionContainer(document) { Supplier = new Supplier { CustomerSupplierNumber = "10005" } });

            // The row's own date supplies 2015, so "2334567" becomes "2015-2334567".
            Assert.Equal("2015-2334567", row.GetOrCreateCell("UserDefined1").Text);
            // Gross 100 with a discount of -5 gives a TotalPrice of 95, and the discount is
            // expected back as positive 5.
            Assert.Equal(95m, row.GetOrCreateCell("TotalPrice").InternalValue);
            Assert.Equal(5m, row.GetOrCreateCell("Discount").InternalValue);
        }
    }
}
