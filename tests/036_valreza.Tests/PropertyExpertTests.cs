using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Data;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.PropertyExpert.Tests
{
    public class PropertyExpertTests
    {
        // The hosts (116, 106, 050) create the plug-ins by the type names that the profile stores.
        private static T Create<T>(string typeName) => new AssemblyService().GetInterfaceObject<T>(typeName + ", valreza.PropertyExpert");

        private readonly List<string> _log = new List<string>();

        public PropertyExpertTests()
        {
            ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert" && a.Length > 3) _log.Add(a[3] + ": " + a[1]); return null; });
        }

        private static void SetField(DocumentContainer document, string name, string text, object value = null)
        {
            document.GetOrCreateDocumentField(name, name, 100 + document.FieldCollection.Count).Set(text, value ?? text);
        }

        [Fact]
        public void KeyPressChecksTheInvoiceForDuplicatesInPropertyExpertWhenInvoiceCreditorAndAmountAreSet()
        {
            // every field name is a configured field (name = internal name)
            ServiceFake<IFieldService>.Bind((m, a) => m.StartsWith("GetField") && a[0] is string name ? new Field { Id = name.Length, Name = name, InternalName = name } : null);
            var profile = new Profile { Id = 3 };
            profile.CustomSettings["NornetixWebsite"] = "x";
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetById" ? profile : null);
            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            SetField(document, "Barcode", "B-1");
            SetField(document, "InvoiceNumber", "R-100");
            SetField(document, "Schadennummer", "S-7");
            SetField(document, "Gross", "119,00", 119m);
            var events = Create<ICompletionShortcutEvents>("valreza.PropertyExpert.Completion.CompletionEvents");
            events.Initialize(document, null, null);

            // without a creditor nothing is asked
            events.OnKeyPress(this, new OnKeyPressEventArgs(profile, document, "user"));

            SetField(document, "Kreditor", "70001");
            var refused = Assert.Throws<NotSupportedException>(() => events.OnKeyPress(this, new OnKeyPressEventArgs(profile, document, "user")));
            Assert.Contains("CheckDoppler", refused.Message);
        }

        [Fact]
        public void KeyPressChecksForDuplicatesAlsoWhenTheDocumentHasNoClaimNumber()
        {
            ServiceFake<IFieldService>.Bind((m, a) => m.StartsWith("GetField") && a[0] is string name ? new Field { Id = name.Length, Name = name, InternalName = name } : null);
            var profile = new Profile { Id = 3 };
            profile.CustomSettings["NornetixWebsite"] = "x";
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetById" ? profile : null);
            var document = new DocumentContainer();
            SetField(document, "Barcode", "B-1");
            SetField(document, "InvoiceNumber", "R-100");
            SetField(document, "Kreditor", "70001");
            SetField(document, "Gross", "119,00", 119m);
            var events = Create<ICompletionShortcutEvents>("valreza.PropertyExpert.Completion.CompletionEvents");
            events.Initialize(document, null, null);

            // the archive is asked (and is not here) rather than the check failing on the missing claim number
            var refused = Assert.Throws<NotSupportedException>(() => events.OnKeyPress(this, new OnKeyPressEventArgs(profile, document, "user")));
            Assert.Contains("CheckDoppler", refused.Message);
        }

        // Two description cells on page 1; the second has the keyword "LV-Position" with the number to its right.
        private const string OcrXml =
            "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
            "<document><version>1.0</version><source file=\"scan.tif\" /><pages>\n" +
            "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
            "<wd l=\"110\" t=\"110\" r=\"300\" b=\"140\">ERGO-123</wd>\n" +
            "<wd l=\"110\" t=\"310\" r=\"300\" b=\"340\">LV-Position</wd><wd l=\"320\" t=\"310\" r=\"400\" b=\"340\">4711</wd>\n" +
            "</page></pages></document>";

        [Fact]
        public void PostProcessingTakesTheArticleNumberFromTheErgoPrefixOrRightOfTheKeyword()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ocr");
            File.WriteAllText(file, OcrXml);
            var table = new LineItemDataTable("Invoice Line Items", 1);
            table.Columns.Add("Description", "Description", null, 1);
            table.Columns.Add("ArticleNo", "ArticleNo", null, 2);
            var ergo = new LineItemDataRow();
            table.Rows.Add(ergo);
            ergo.AddDataCell("Description", "ERGO-123" + Environment.NewLine + "Rohrreinigung", new Rectangle(100, 100, 400, 50), page: 1);
            var keyword = new LineItemDataRow();
            table.Rows.Add(keyword);
            keyword.AddDataCell("Description", "Fliesen", new Rectangle(100, 300, 400, 50), page: 1);
            var document = new RecognitionDocument { OcrResults = new MultiPageResultReaderFactory().Create(file) };
            document.DataTables.Add(table);

            Create<IRecognitionModule>("valreza.ValnoVia.Completion.PostProcessing").Process(document, new Profile());

            Assert.Equal("ERGO-123", ergo["ArticleNo"].Text);
            Assert.Equal("4711", keyword["ArticleNo"].Text);
        }

        [Fact]
        public void ExportCreatesTheTablesThenHandsTheProfileFieldsToPropertyExpertWhichIsNotHere()
        {
            // the learning database takes the table script
            var commands = new List<string>();
            var command = new ServiceFake<IDbCommand>((m, a) => { if (m == "set_CommandText") commands.Add((string)a[0]); return null; }).Service;
            var connection = new ServiceFake<IDbConnection>((m, a) => m == "CreateCommand" ? command : null).Service;
            var database = new ServiceFake<IDBConnection>((m, a) => m == "get_Connection" ? connection : null).Service;
            ServiceFake<IDBConnectionFactory>.Bind((m, a) => m == "Create" ? database : null);
            ServiceFake<IProfileService>.Bind((m, a) =>
                m == "GetRelevantFieldsForProfile" ? new List<Field> { new Field { Name = "BelegId" }, new Field { Name = "InvoiceNumber" } }
                : m == "GetRelevantTablesForProfile" ? new List<LineItemTable>() : null);
            var document = new DocumentContainer();
            SetField(document, "BelegId", "17");
            SetField(document, "InvoiceNumber", "R-100");
            SetField(document, "Notiz", "intern");
            bool skipNormalExport;

            var refused = Assert.Throws<NotSupportedException>(() =>
                Create<IPreExportFileProcessing>("valreza.PropertyExpert.Export.PropertyExport").Process("out", new Profile(), document, out skipNormalExport));

            Assert.Contains(commands, c => c.Contains("CREATE TABLE [AddressInformations]"));
            Assert.Contains("SaveValrezaImportDocument", refused.Message);
            var fields = _log.Single(l => l.StartsWith("Info: Feld:"));
            Assert.Contains("Feld:InvoiceNumber Seite: 1 Region:{X=0,Y=0,Width=0,Height=0} Text:R-100", fields);
            Assert.DoesNotContain("Notiz", fields);
            Assert.Equal("Error: " + refused.Message, _log[_log.Count - 2]);
        }
    }
}
