/*
 * Runs the delivery notes plug-in with only the log service bound to a fake. A document with
 * barcode, client number and delivery note number is written as one advance shipping notification
 * XML named after the barcode. A document without a client number is refused with
 * OperationCanceledException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.DeliveryNotesExport.Tests
{
    // Answers every call of the log service (it lives in the database layer) with nothing.
    internal class NullService<T> : RealProxy
    {
        public NullService() : base(typeof(T)) { }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // Every call returns null, whatever its return type.
            return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
        }
    }

    public class DeliveryNotesExportTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the log service is rebound before every
        /// test.
        /// </summary>
        public DeliveryNotesExportTests()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new NullService<ILogService>().Service);
        }

        /// <summary>
        /// Each pair becomes a field whose display and internal name are both the given name and
        /// whose text and value are the text; a repeated name keeps the last one.
        /// </summary>
        private static DocumentContainer Container(params (string name, string text)[] fields)
        {
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            // A new dictionary replaces the container's collection, so only the given fields
            // exist.
            doc.FieldCollection = new Dictionary<string, DocumentField>();
            foreach (var (name, text) in fields)
            {
                var field = new DocumentField { FieldName = name, InternalNameOfField = name };
                field.Set(text, text);
                doc.FieldCollection[name] = field;
            }
            return doc;
        }

        [Fact]
        public void ProcessWritesTheDeliveryNoteXmlNamedAfterTheBarcode()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var doc = Container(("Barcode", "4711"), ("ExternalClientNumber", "12"), ("DeliveryNoteNumber", "LS-99"));

            // dir does not exist beforehand; the plug-in creates it.
            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.DeliveryNotesExport.PreExportFileProcessing, valreza.DeliveryNotesExport").Process(dir, new Profile(), doc, out var skip);

            // The plug-in lets the host's normal export run as well.
            Assert.False(skip);
            var file = Assert.Single(Directory.GetFiles(dir));
            // The file name begins with the barcode and an underscore.
            Assert.StartsWith("4711_", Path.GetFileName(file));
            var root = XDocument.Load(file).Root;
            Assert.Equal("advance_shipping_notification", root.Name.LocalName);
            Assert.Equal("LS-99", root.Element("asn_header").Element("delivery_order_number").Value);
            // The directory is removed only when all asserts have passed.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ProcessRefusesADocumentWithoutClientNumber()
        {
            // Only Barcode is set, so no client number field exists.
            var doc = Container(("Barcode", "4711"));

            Assert.Throws<OperationCanceledException>(() =>
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.DeliveryNotesExport.PreExportFileProcessing, valreza.DeliveryNotesExport").Process(Path.GetTempPath(), new Profile(), doc, out _));
        }
    }
}
