/*
 * Tests the Garnerix post-processing module. It takes the order number and supplier number from a
 * recognition document's header results and fetches the supplier's address through the address
 * service. It then writes the order number and a short supplier name into both the header
 * PostingText result and the PostingText line column. Field and address services are ServiceFake
 * proxies in the shared kernel.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace Garnerix.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and arguments and supplies the call's result.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // Value-type return types get their default instead of null, e.g. 0 or false. Void
            // methods keep null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Bind requires an answer here. Rebind replaces any earlier binding of T.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
    }

    public class GarnerixTests
    {
        [Fact]
        public void PostProcessingWritesOrderNumberAndShortSenderNameIntoThePostingTexts()
        {
            var fields = new[]
            {
                new Field { Id = 1, Name = "Buchungstext", InternalName = "PostingText" },
                new Field { Id = 2, Name = "Bestellnummer", InternalName = "OrderNo" },
                new Field { Id = 3, Name = "Lieferant", InternalName = "SupplierRefId" }
            };
            // Fields are found by internal name, and unknown names give null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" ? fields.FirstOrDefault(f => f.InternalName == (string)a[0]) : null);
            // An address is returned only for external number "70001" with client 4 as the fourth
            // argument and profile 9 as the fifth. The lookup fails unless both ids are passed
            // through.
            ServiceFake<IAddressService>.Bind((m, a) => m == "GetAddressByExternalNumber" && (string)a[0] == "70001" && (int)a[3] == 4 && (int)a[4] == 9
                ? new Address { Name = "Meier Holz GmbH" } : null);
            // ClientId 4 is the value the address fake expects.
            var document = new RecognitionDocument { ClientId = 4 };
            document.AddFinalResult(fields[1], new RecognitionResult { FieldId = 2, FieldName = "Bestellnummer", Text = "BE-4711" });
            document.AddFinalResult(fields[2], new RecognitionResult { FieldId = 3, FieldName = "Lieferant", Text = "70001" });
            var table = new LineItemDataTable("Buchungen", 1);
            // Display name Buchungstext, internal name PostingText.
            table.Columns.Add("Buchungstext", "PostingText", null, 1);
            var row = new LineItemDataRow();
            table.Rows.Add(row);
            document.AddFinalTable(table);

            // Profile id 9 is the value the address fake expects.
            new AssemblyService().GetInterfaceObject<IPostProcessing>("Garnerix.GarnerixPostProcessing, Garnerix").Process(document, new Profile { Id = 9 });

            // "Meier Holz GmbH" shortens to "Meier" after the order number, in the header result
            // and in the line cell alike.
            Assert.Equal("BE-4711 Meier", document.GetOrCreateFinalResult(fields[0]).Text);
            Assert.Equal("BE-4711 Meier", row.GetOrCreateCell("Buchungstext").Text);
        }
    }
}
