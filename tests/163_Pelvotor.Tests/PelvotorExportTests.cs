using System;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Pelvotor.Tests
{
    // Answers every call of the log service (it lives in the database layer) with nothing.
    internal class NullService<T> : RealProxy
    {
        public NullService() : base(typeof(T)) { }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
        }
    }

    public class PelvotorExportTests
    {
        [Fact]
        public void ProcessRefusesADocumentWithoutAccountingTable()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new NullService<ILogService>().Service);
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();

            var e = Assert.ThrowsAny<Exception>(() =>
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Pelvotor.PreExportFileProcessing, Pelvotor").Process(Path.GetTempPath(), new Profile(), doc, out _));
            Assert.StartsWith("Keine Tabelle vorhanden", e.Message);
        }
    }
}
