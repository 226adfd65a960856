using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace BelbeVio.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class BelbeVioTests
    {
        [Fact]
        public void PostProcessingComputesTotalFromQuantityElsePartialQuantityForListedSupplier()
        {
            var supplierField = new Field { Id = 1, Name = "Lieferant", InternalName = "SupplierRefId" };
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) =>
                m == "GetFieldByInternalName" && (string)a[0] == "SupplierRefId" ? supplierField : null).Service);
            Kernel.Instance.Rebind<IClientService>().ToConstant(new ServiceFake<IClientService>((m, a) => null).Service);
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            var document = new RecognitionDocument();
            document.AddFinalResult(supplierField, new RecognitionResult { FieldId = 1, FieldName = "Lieferant", Text = "430002", InternalValue = "430002" });
            var table = new LineItemDataTable("Invoice Line Items", 1);
            int id = 1;
            foreach (var n in new[] { "UnitPrice", "Quantity", "PartialQuantity", "TotalPrice" }) table.Columns.Add(n, n, null, id++);
            var byQuantity = new LineItemDataRow(); table.Rows.Add(byQuantity);
            byQuantity.GetOrCreateCell("UnitPrice").Set("2.50", 2.5m);
            byQuantity.GetOrCreateCell("Quantity").Set("4", 4m);
            byQuantity.GetOrCreateCell("PartialQuantity").Set("3", 3m);
            var byPartial = new LineItemDataRow(); table.Rows.Add(byPartial);
            byPartial.GetOrCreateCell("UnitPrice").Set("2.50", 2.5m);
            byPartial.GetOrCreateCell("PartialQuantity").Set("3", 3m);
            document.AddFinalTable(table);

            new AssemblyService().GetInterfaceObject<IRecognitionModule>("BelbeVio.BelbeVioPostProcessing, BelbeVio").Process(document, new Profile());

            Assert.Equal(10m, byQuantity.GetOrCreateCell("TotalPrice").InternalValue);
            Assert.Equal(7.5m, byPartial.GetOrCreateCell("TotalPrice").InternalValue);
        }
    }
}
