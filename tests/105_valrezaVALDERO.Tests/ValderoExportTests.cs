/*
 * Tests the invoice XML export plug-in and its profile admin tab, both created by type name
 * through AssemblyService. ServiceFake<T> is a RealProxy that routes every call of a service
 * interface to one delegate. It is bound as a constant in the Ninject kernel, so every resolve of
 * T gets it. These bindings are global, which is why the assembly attribute turns off parallel
 * test runs. The export test builds an invoice container with a PDF file, header fields and one
 * line-item table, runs the export in a German culture, and reads the written XML back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.VALDERO.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// RealProxy accepts only an interface or a MarshalByRefObject type for T and throws
        /// ArgumentException otherwise.
        /// </summary>
        private ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call on the transparent proxy arrives here, and its method name and arguments go
        /// to the delegate unchanged.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type return is replaced by that type's default, such as 0
            // for int or false for bool, because null cannot be unboxed. Void is excluded because
            // Void counts as a value type but cannot be created.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out arguments are passed back, so the delegate cannot set out or ref parameters.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Rebind replaces any earlier binding for T, so the latest Bind wins. Without a delegate,
        /// every call answers null, or the default for value types.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    public class ValderoExportTests
    {
        /// <summary>
        /// The test later compares the copied file byte for byte with these bytes.
        /// </summary>
        private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4 Rechnung");

        // The services of the host (part 030): log, doctypes, fields and the default profile.
        private static Profile BindHostServices()
        {
            var profile = new Profile();
            // Id 3 matches the doctype value that CreateInvoice sets on the container.
            var invoice = new Doctype { Id = 3, Name = "Rechnung", StandardDoctype = StandardDoctype.InvoiceFi };
            ServiceFake<ILogService>.Bind();
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" || m == "TryGetDoctypeByName" ? invoice : null);
            ServiceFake<IFieldService>.Bind();
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<ITaxRateService>.Bind();
            // The default profile is the same object the test passes to Process.
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? profile : null);
            return profile;
        }

        private static DocumentContainer CreateInvoice()
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.Barcode = "BC-4711";
            var file = new DocumentContainerFile("Rechnung.pdf", Pdf);
            // The file type is written explicitly on the file.
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-815", "RE-815");
            container.GetOrCreateDocumentField("Gross").Set("119,00", 119m);
            // The table goes in under key 1 and has the two columns the export reads for its
            // position element.
            var positions = new LineItemDataTable("Invoice Line Items", 1) { InternalName = "Invoice Line Items" };
            foreach (var column in new[] { "Description", "TotalPrice" })
                positions.Columns.Add(column, column, new string[0], 0);
            var row = positions.CreateNewRow();
            row.AddDataCell("Description", "Schrauben", "Schrauben");
            row.AddDataCell("TotalPrice", "100,00", 100m);
            container.LineItemData.Add(1, positions);
            return container;
        }

        [Fact]
        public void InvoiceExportWritesTheDirectInvoiceControlXmlBesideTheDocument()
        {
            var profile = BindHostServices();
            // A fresh directory name per run keeps files from earlier runs out of the single-XML
            // check.
            var directory = Path.Combine(Path.GetTempPath(), "105_" + Guid.NewGuid().ToString("N"));
            // The export reads the amounts in the culture of the machine it runs on, here a German one.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is restored in finally even if the export throws, because later tests
            // share the thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // Declared outside the try because its value is checked after the culture is restored.
            bool skipNormalExport;
            try
            {
                // The export station creates the plug-in by its type name through 030's AssemblyService.
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.VALDERO.InvoiceControl.InvoiceXmlExport_2_5, valreza.VALDERO.InvoiceControl")
                    .Process(directory, profile, CreateInvoice(), out skipNormalExport);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            // True means the plug-in did the export itself and the normal export is to be skipped.
            Assert.True(skipNormalExport);
            // The search covers subfolders and requires exactly one XML file anywhere below the
            // directory.
            var xml = Assert.Single(Directory.GetFiles(directory, "*.xml", SearchOption.AllDirectories));
            // The PDF is written next to the XML with the same base name, byte for byte.
            Assert.Equal(Pdf, File.ReadAllBytes(Path.ChangeExtension(xml, "pdf")));
            var root = XDocument.Load(xml).Root;
            Assert.Equal("DirectINVOICEControl", root.Name.LocalName);
            var head = root.Element("RGHEAD");
            Assert.Equal("IN", head.Element("InvoiceType").Value);
            Assert.Equal("RE-815", head.Element("InvoiceNumber").Value);
            // The German input "119,00" comes out with a point and two decimals, so the XML's
            // number format differs from the thread culture.
            Assert.Equal("119.00", head.Element("InvTotalAmount").Value);
            var position = Assert.Single(root.Elements("RGPOS"));
            Assert.Equal("Schrauben", position.Element("ItemText").Value);
            Assert.Equal("100.00", position.Element("ItemAmount").Value);
        }

        [Fact]
        public void AdminTabShowsTheProfileSettingsAndWritesEditsBack()
        {
            var profile = new Profile();
            // The extension is set before Initialize so the tab can show it.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.VALDERO_EXPORT_FILENAME_EXTENSION, ".vxml");

            // The profile administration creates the tab by its type name and hands it the profile.
            using (var tab = (ProfileConfigurationControl)new AssemblyService().GetInterfaceObject<IAdminTab>("valreza.VALDERO.ProfileConfigurationControl, valreza.VALDERO.InvoiceControl"))
            {
                tab.Initialize(profile);

                Assert.Equal(InitializationState.Initialized, tab.InitializationState);
                // ToDictionary throws if two text controls share a KeyName.
                var texts = tab.Controls.OfType<CustomSettingTextControl>().ToDictionary(c => c.KeyName);
                Assert.Equal(".vxml", texts[ProfileCustomSettingConstants.VALDERO_EXPORT_FILENAME_EXTENSION].Value);
                texts[ProfileCustomSettingConstants.VALDERO_InvoiceXmlExport_RootNode].Value = "DirectControl";
                tab.Controls.OfType<CustomSettingCheckBoxControl>().Single(c => c.KeyName == ProfileCustomSettingConstants.VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE).Value = true;

                // The edits above reach the profile without any save call, so setting a control's
                // Value writes through at once.
                Assert.Equal("DirectControl", profile.GetCustomSettingValue(ProfileCustomSettingConstants.VALDERO_InvoiceXmlExport_RootNode, ""));
                Assert.True(profile.GetCustomSettingValue(ProfileCustomSettingConstants.VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE, false));
            }
        }
    }
}
