/*
 * Runs a post-recognition plugin, loaded by its assembly-qualified type name, on one line-item
 * table whose cost-centre cells hold texts of different lengths. The services the plugin reaches
 * are replaced in the shared Kernel.Instance by ServiceFake proxies, which answer each interface
 * call through a delegate that looks at the method name and arguments. The expected outcome is
 * that a text longer than four characters is cut to four, then taken from the value list if found
 * there and cleared if not, while a short text is left as it is.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace DrAlnonix.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// RealProxy needs T to be an interface or a MarshalByRefObject, and every use here passes
        /// an interface.
        /// </summary>
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The delegate's value becomes the return value. No out arguments are returned, and
            // calls the delegate does not recognize get null.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class DrAlnonixPostRecognitionTests
    {
        [Fact]
        public void LongCostCentreIsCutToFourAndSetFromValueListOrCleared()
        {
            var listed = new ValueRow("Kostenstellen", "4711", 3);
            var cache = new ServiceFake<IDatabaseSearchCache>((m, a) =>
                m == "GetEntryByKey" && (string)a[0] == "4711" && (int)a[1] == 3 ? listed : null).Service;
            var field = new Field { InternalName = "CostCentre", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueListIds = new List<int> { 12 } };
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            Kernel.Instance.Rebind<IClientService>().ToConstant(new ServiceFake<IClientService>((m, a) => null).Service);
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) =>
                m == "GetFieldByInternalName" && (string)a[0] == "CostCentre" ? field : null).Service);
            Kernel.Instance.Rebind<IValueListService>().ToConstant(new ServiceFake<IValueListService>((m, a) =>
                m == "CreateDatabaseSearchCache" && a[0] is int id && id == 12 ? cache : null).Service);

            var table = new LineItemDataTable("Positionen", 1);
            table.Columns.Add("Kostenstelle", "CostCentre", null, 5);
            // "4711-A" becomes "4711" and is found; "9999-B" becomes "9999", is not found and is
            // cleared; "12" is short enough to stay.
            var texts = new[] { "4711-A", "9999-B", "12" };
            foreach (var text in texts)
            {
                var row = new LineItemDataRow();
                table.Rows.Add(row);
                row.GetOrCreateCell("Kostenstelle").Text = text;
            }
            var document = new RecognitionDocument { ClientId = 3 };
            document.PossibleDataTables[1] = new List<LineItemDataTable> { table };

            // The supplier carries a customer supplier number, and the table sits under key 1 of
            // PossibleDataTables, where the plugin is expected to find it.
            new AssemblyService().GetInterfaceObject<IPostRecognition>("DrAlnonix.DrAlnonixPostRecognition, DrAlnonix").Process(new RecognitionContainer(document) { Supplier = new Supplier { CustomerSupplierNumber = "K100" } });

            var cells = new List<LineItemDataCell>();
            foreach (var row in table.Rows) cells.Add(row.GetOrCreateCell("Kostenstelle"));
            Assert.Equal("4711", cells[0].Text);
            Assert.Same(listed, cells[0].InternalValue);
            Assert.Equal("", cells[1].Text);
            Assert.Null(cells[1].InternalValue);
            Assert.Equal("12", cells[2].Text);
        }
    }
}
