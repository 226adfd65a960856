using System;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Doctypes;
using valreza.ImportExport.Conditions;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace FenleZa.Tests
{
    // Another export plug-in than the standard CSV export.
    internal class XmlExport : IPreExportFileProcessing
    {
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport) { skipNormalExport = false; }
    }

    public class LanraroConditionTests
    {
        // The export station's checker creates the conditions by their type names through 030's AssemblyService.
        private static bool Skip(string conditionTypeName, DocumentContainer container, IPreExportFileProcessing export)
        {
            Kernel.Instance.Rebind<IAssemblyService>().ToConstant(new AssemblyService());
            var profile = new Profile { PreExportFileConditionTypeNames = new List<string> { conditionTypeName + ", FenleZa" } };
            var checker = new PreExportFileProcessingConditionChecker();
            checker.Initialize(profile);
            return checker.SkipExport(profile, container, export, (message, type) => { });
        }

        private static DocumentContainer CreateDocument(string userDefined1, int doctypeId)
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.GetOrCreateDocumentField("UserDefined1").Set(userDefined1);
            container.GetOrCreateDocumentField("Doctype").Set("Beleg", doctypeId);
            return container;
        }

        [Fact]
        public void OnlySupplierInvoicesGoToTheCsvExport()
        {
            const string condition = "FenleZa.PreExportFileProcessingConditionForLanraro";
            Assert.False(Skip(condition, CreateDocument("Lieferantenrechnung", 1), new StandardCSVExportV27()));
            Assert.True(Skip(condition, CreateDocument("Kostenrechnung", 1), new StandardCSVExportV27()));
            Assert.False(Skip(condition, CreateDocument("Kostenrechnung", 1), new XmlExport()));
        }

        [Fact]
        public void CreditNotesDoNotGoToTheCsvExport()
        {
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype"
                ? new Doctype { Id = (int)a[0], StandardDoctype = (int)a[0] == 2 ? StandardDoctype.CreditNoteFi : StandardDoctype.InvoiceFi } : null);
            const string condition = "FenleZa.PreExportFileProcessingConditionCreditnoteForLanraro";
            Assert.True(Skip(condition, CreateDocument("", 2), new StandardCSVExportV27()));
            Assert.False(Skip(condition, CreateDocument("", 1), new StandardCSVExportV27()));
            Assert.False(Skip(condition, CreateDocument("", 2), new XmlExport()));
        }
    }
}
