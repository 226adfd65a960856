/*
 * Tests the pre-export step that copies the texts of value-row fields into UserDefined4 and
 * UserDefined5, with kernel-bound proxy fakes for logging, clients and fields. This ServiceFake
 * returns the delegate's answer as it is, without the default-value substitution of the fake in
 * the export tests, and exposes its proxy through Service for binding.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Xunit;

namespace IxnoLio.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Returns the transparent proxy typed as T, ready to pass to ToConstant.
        /// </summary>
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // No out arguments are returned; the delegate's answer becomes the call's return value
            // unchanged.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class IxnoLioPreExportFileProcessingTests
    {
        private static IPreExportFileProcessing CreateExport()
        {
            return new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("IxnoLio.IxnoLioPreExportFileProcessing, IxnoLio");
        }

        [Fact]
        public void CopiesValueRowTextsToUserDefined4And5WithNaForBlankAndSkipsNormalExport()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            Kernel.Instance.Rebind<IClientService>().ToConstant(new ServiceFake<IClientService>((m, a) =>
                m == "Get" && (int)a[0] == 3 ? new Client { ExternalNumber = "K100" } : null).Service);
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) =>
                m == "GetFieldByInternalName" ? new Field { Id = (string)a[0] == "UserDefined4" ? 4 : 5, Name = "Feld " + a[0], InternalName = (string)a[0] } : null).Service);

            var container = new DocumentContainer();
            container.Header.ClientId = 3;
            // The value row's text 4711 is what must reappear in UserDefined4.
            container.GetOrCreateDocumentField("UserDefined1", "Kundennummer", 1).Set("4711", new ValueRow("Kunden", "4711", 3));
            // This row's text is blank, which the export turns into N/A in UserDefined5.
            container.GetOrCreateDocumentField("UserDefined2", "Lieferadresse", 2).Set(" ", new ValueRow("Lieferadressen", " ", 3));

            CreateExport().Process("out", new Profile(), container, out bool skip);

            // The export reports that the normal export is to be skipped.
            Assert.True(skip);
            var knr = container.GetResultByInternalName("UserDefined4");
            Assert.Equal("4711", knr.Text);
            // FieldId 4 shows the result was linked to the field the fake returns for
            // UserDefined4.
            Assert.Equal(4, knr.FieldId);
            Assert.Equal("N/A", container.GetResultByInternalName("UserDefined5").Text);
        }

        [Fact]
        public void RejectsContainerOfAnotherType()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            // Passing a string instead of a DocumentContainer must raise ArgumentException.
            Assert.Throws<ArgumentException>(() => CreateExport().Process("out", new Profile(), "kein Container", out bool skip));
        }
    }
}
