/*
 * Checks when PreExportFileProcessingConditionChecker tells the standard CSV export to skip a
 * document. Each test binds the log service fake, puts a custom setting into a new profile and
 * initializes the checker with it. It then asks SkipExport about a container built for the case: a
 * failed order check status, an unsafe delivery-note cell, or a doctype condition matched by name.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ImportExport.Conditions;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.ImportExport.Tests
{
    public class ExportConditionTests
    {
        [Fact]
        public void CsvExportIsSkippedOnlyWhenTheOrderMatchFailed()
        {
            ServiceFake<ILogService>.Bind();
            var profile = new Profile();
            profile.CustomSettings["Disable_StandardExport_If_OrderNoOK_fail"] = "true";
            var checker = new PreExportFileProcessingConditionChecker();
            checker.Initialize(profile);
            var log = new List<string>();

            // Builds a new container with its own id for each status, so the calls share only the
            // checker, the profile and the log list that collects the callback's messages.
            bool SkipWithOrderStatus(string status)
            {
                var container = new DocumentContainer();
                container.Header.DocumentId = Guid.NewGuid();
                container.GetOrCreateDocumentField("OrderCheckStatus").Set(status);
                return checker.SkipExport(profile, container, new StandardCSVExportLatestVersion(), (message, type) => log.Add(message));
            }

            // Only the status NOK skips and logs the failed order match; the status OK lets the
            // export run.
            Assert.True(SkipWithOrderStatus("NOK"));
            Assert.Contains(log, m => m.Contains("Bestellabgleich fehlgeschlagen"));
            Assert.False(SkipWithOrderStatus("OK"));
        }

        [Fact]
        public void CsvExportIsSkippedWhenALaterDeliveryNoteCellIsNotSafe()
        {
            ServiceFake<ILogService>.Bind();
            var profile = new Profile();
            profile.CustomSettings["Disable_StandardExport_If_DeliveryNoteNumberOK_fail"] = "true";
            var checker = new PreExportFileProcessingConditionChecker();
            checker.Initialize(profile);
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            var positions = new LineItemDataTable("Invoice Line Items", 1) { InternalName = "Invoice Line Items" };
            positions.Columns.Add("DeliveryNoteNumber", "DeliveryNoteNumber", new string[0], 0);
            // The first row's cell is safe by import and the second row's is unsafe.
            positions.CreateNewRow().AddDataCell("DeliveryNoteNumber", "LS-1", validity: ValidityContainer.SafeByImport);
            positions.CreateNewRow().AddDataCell("DeliveryNoteNumber", "LS-2", validity: ValidityContainer.UnsafeByImport);
            container.LineItemData.Add(1, positions);

            // The one unsafe cell in the later row is enough to skip, even though an earlier row
            // is safe.
            Assert.True(checker.SkipExport(profile, container, new StandardCSVExportLatestVersion(), (message, type) => { }));
        }

        [Fact]
        public void DoctypeSkipConditionComparesTheNameAndKeepsTheDoctypeId()
        {
            ServiceFake<ILogService>.Bind();
            // The fake answers every GetDoctype call with id 3 named Gutschrift and any other call
            // with null.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Gutschrift" } : null);
            var profile = new Profile();
            profile.CustomSettings["SkipExportToCSV"] = "Doctype=Gutschrift";
            var checker = new PreExportFileProcessingConditionChecker();
            checker.Initialize(profile);
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            var doctype = container.GetOrCreateDocumentField("Doctype", "Dokumenttyp");
            // The field holds the id, not the name, so a skip shows the checker resolved 3 to
            // Gutschrift before comparing it with the condition Doctype=Gutschrift.
            doctype.Set("3");

            Assert.True(checker.SkipExport(profile, container, new StandardCSVExportLatestVersion(), (message, type) => { }));
            // The field still reads 3 after the check, so resolving the name writes nothing back
            // into the document.
            Assert.Equal("3", doctype.Text);
        }
    }
}
