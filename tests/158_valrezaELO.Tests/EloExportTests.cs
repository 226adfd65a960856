/*
 * Runs the ELO export plug-ins and the ELO profile tab the way the host does. Each test rebinds
 * the host's service interfaces in the shared Ninject kernel to ServiceFake proxies, builds an
 * invoice container, and creates the plug-in by its type name through AssemblyService. It then
 * reads the files the plug-in wrote or the profile it changed. Test parallelization is off for the
 * whole assembly because every test rebinds the same Kernel.Instance, so parallel tests would swap
 * each other's fakes. BindHostServices, CreateInvoice and NewDirectory also serve the mapping
 * tests in this namespace.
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
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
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

namespace valreza.ELO.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Gets the called method's name and arguments and returns the value handed back to the
        /// caller.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// Private, so instances only come from Bind.
        /// </summary>
        private ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call made on the transparent proxy arrives here as a method call message.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type result becomes that type's default, so a bool method
            // answers false and an int method 0; void is left out because it has no instance to
            // create.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out arguments are returned, and the call's logical context is passed back
            // unchanged.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Rebind replaces any earlier binding of T in the shared kernel, so the last Bind of an
        /// interface wins, also across tests; without an answer every call gets null or the default
        /// value.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    public class EloExportTests
    {
        /// <summary>
        /// Compared byte for byte with the PDF the plug-in copies out.
        /// </summary>
        private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4 Rechnung");
        /// <summary>
        /// External archive key in parenthesized GUID form; it names the exported files and comes
        /// back as $ArchivId and, after "#", as the importer's source.
        /// </summary>
        internal const string EloKey = "(6F9619FF-8B86-D011-B42D-00C04FC964FF)";

        // The services of the host (part 030): log, doctypes, fields and the default profile.
        internal static Profile BindHostServices()
        {
            // The same instance goes back to the test and answers GetDefaultProfile, so settings
            // the test adds later are seen through both paths.
            var profile = new Profile();
            ServiceFake<ILogService>.Bind();
            // Doctype 3 carries export value "ER", which the importer test expects as BELEGART.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", ExportValue = "ER" } : null);
            ServiceFake<IFieldService>.Bind();
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<ITaxRateService>.Bind();
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? profile : null);
            return profile;
        }

        /// <summary>
        /// Builds an invoice with barcode, external archive key, one PDF file and four fields; a
        /// test passes another key to reach the key format check.
        /// </summary>
        internal static DocumentContainer CreateInvoice(string eloKey = EloKey)
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.Barcode = "BC-4711";
            container.ExternalArchiveKey = eloKey;
            var file = new DocumentContainerFile("Rechnung.pdf", Pdf);
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            // Text "Rechnung" with value 3, the Id the doctype fake answers with.
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            // Client number "12" is expected as $RecipientNo and is the number the client fake in
            // the mapping tests answers for.
            container.GetOrCreateDocumentField("MandantNo").Set("12", "12");
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-815", "RE-815");
            // Text plus DateTime value; the DocXtractor export writes it as INV_DATE "05.03.2024".
            container.GetOrCreateDocumentField("InvoiceDate").Set("05.03.2024", new DateTime(2024, 3, 5));
            return container;
        }

        /// <summary>
        /// A fresh path under the temp folder for each call, not created here; the DocXtractor test
        /// leaves creating it to the plug-in.
        /// </summary>
        internal static string NewDirectory() => Path.Combine(Path.GetTempPath(), "158_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void DocXtractorExportWritesDocumentXmlAndLastTheTriggerFile()
        {
            var profile = BindHostServices();
            var directory = NewDirectory();

            // The export station creates the plug-in by its type name through 030's AssemblyService.
            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.ELO.XmlExportToELO, valreza.ELO").Process(directory, profile, CreateInvoice(), out var skipNormalExport);

            // The plug-in tells the host to skip its normal export.
            Assert.True(skipNormalExport);
            // The PDF is copied unchanged under the archive key.
            Assert.Equal(Pdf, File.ReadAllBytes(Path.Combine(directory, EloKey + ".pdf")));
            var stack = XElement.Load(Path.Combine(directory, EloKey + ".xml"));
            Assert.Equal("STACK", stack.Name.LocalName);
            // Finds the one KeyValuePair with the given Key and returns its Value; Single throws
            // if it is missing or repeated.
            string Attribute(string key) => (string)stack.Descendants("KeyValuePair").Single(e => (string)e.Attribute("Key") == key).Attribute("Value");
            Assert.Equal(EloKey, Attribute("$ArchivId"));
            Assert.Equal("12", Attribute("$RecipientNo"));
            // The stack records the directory it was written to.
            Assert.Equal(directory, Attribute("$StackDir"));
            var fields = stack.Descendants("FIELD").ToDictionary(e => (string)e.Attribute("Name"), e => (string)e.Attribute("Value"));
            Assert.Equal("05.03.2024", fields["INV_DATE"]);
            // The only PAGE points at the copied PDF by file name.
            Assert.Equal(EloKey + ".pdf", (string)stack.Descendants("PAGE").Single().Attribute("LocationID"));
            // The trigger file carries the barcode line.
            Assert.Contains("Barcode: BC-4711", File.ReadAllText(Path.Combine(directory, EloKey + ".sf_export_finished")));
        }

        [Fact]
        public void XmlImporterUpdateListAddressesTheEloObjectAndMapsTheConfiguredFields()
        {
            var profile = BindHostServices();
            var directory = NewDirectory();
            // The layout file is written into this directory, so it has to exist first.
            Directory.CreateDirectory(directory);
            var config = Path.Combine(directory, "ELO-XML-Importer-Config.csv");
            // The loader splits lines at the machine's own line end.
            File.WriteAllLines(config, new[] { "ExportName;InternalName;ParentElement", "RECHNUNGSNR;InvoiceNumber;indexlist", "RE_DATUM;InvoiceDate;map" }, Encoding.GetEncoding(1252));
            // Points the importer export at the layout file; its first row is a header, and the
            // columns are export name, internal field name and parent element.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.ELO_Export_Configfile_for_XML_Importer_Layout, config);
            var container = CreateInvoice();

            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.ELO.XmlExportToXmlImporter, valreza.ELO").Process(directory, profile, container, out var skipNormalExport);

            Assert.True(skipNormalExport);
            // This XML is named after container.ArchiveId, not after the external key.
            var obj = XElement.Load(Path.Combine(directory, container.ArchiveId + ".xml")).Element("obj");
            // The source is the external key after "#", addressing the existing ELO object.
            Assert.Equal("#" + EloKey, (string)obj.Element("source").Attribute("value"));
            var index = obj.Element("indexlist").Elements("index").ToDictionary(e => (string)e.Attribute("name"), e => (string)e.Attribute("value"));
            Assert.Equal("RE-815", index["RECHNUNGSNR"]);
            // BELEGART comes from the doctype's export value, although the layout file does not
            // list it.
            Assert.Equal("ER", index["BELEGART"]);
            Assert.Contains(obj.Element("map").Elements("data"), e => (string)e.Attribute("key") == "RE_DATUM");
            // No PDF is written next to the XML.
            Assert.Empty(Directory.GetFiles(directory, "*.pdf"));
        }

        [Fact]
        public void XmlImporterRefusesAnArchiveKeyThatIsNoEloGuid()
        {
            var profile = BindHostServices();
            // An empty layout path, so only the key check decides the outcome.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.ELO_Export_Configfile_for_XML_Importer_Layout, "");

            // "4711" is not in GUID form, so the export cancels with the key quoted in the
            // message.
            var error = Assert.Throws<OperationCanceledException>(() =>
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.ELO.XmlExportToXmlImporter, valreza.ELO").Process(NewDirectory(), profile, CreateInvoice("4711"), out _));

            Assert.Equal("ExterneId hat das falsche Format: 4711", error.Message);
        }

        [Fact]
        public void AdminTabShowsTheProfileSettingsAndWritesEditsBack()
        {
            // The tab needs no bound services here; it reads and writes only this profile.
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.ELO_EXPORT_WORKFLOW_TEMPLATE, "eigener.workflow");

            // The profile administration creates the tab by its type name and hands it the profile.
            using (var tab = (ProfileConfigurationControl)new AssemblyService().GetInterfaceObject<IAdminTab>("valreza.ELO.ProfileConfigurationControl, valreza.ELO"))
            {
                tab.Initialize(profile);

                Assert.Equal(InitializationState.Initialized, tab.InitializationState);
                // Keyed by KeyName; two controls with the same key would make ToDictionary throw.
                var texts = tab.Controls.OfType<CustomSettingTextControl>().ToDictionary(c => c.KeyName);
                Assert.Equal("eigener.workflow", texts[ProfileCustomSettingConstants.ELO_EXPORT_WORKFLOW_TEMPLATE].Value);
                // This setting was never set, so the control shows its default.
                Assert.Equal("CTVerbuchungEingangsRechnung", texts[ProfileCustomSettingConstants.ELO_EXPORT_DOKINFOPROFIL].Value);
                // Edits reach the profile at once, without a save call.
                texts[ProfileCustomSettingConstants.ELO_Export_Path_for_OCR_Fulltext_Files].Value = "/srv/elo/ocr";
                // The tab has exactly one checkbox, and it writes ELO_WriteExportCopyToLogPath.
                tab.Controls.OfType<CustomSettingCheckBoxControl>().Single().Value = true;

                Assert.Equal("/srv/elo/ocr", profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_Export_Path_for_OCR_Fulltext_Files, ""));
                Assert.True(profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_WriteExportCopyToLogPath, false));
            }
        }
    }
}
