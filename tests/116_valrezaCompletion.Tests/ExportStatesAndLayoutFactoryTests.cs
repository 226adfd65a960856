using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valreza.Completion.DocumentMonitor.Controls;
using valreza.Completion.Layouts.Configured;
using valreza.Completion.Layouts.PreConfigured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.ImportExport;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Xunit;

// These tests and the project's other class bind services in the one kernel, so they do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Completion.Tests
{
    public class ExportStatesAndLayoutFactoryTests
    {
        public ExportStatesAndLayoutFactoryTests()
        {
            Fake<valreza.Translation.Service.ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().FirstOrDefault()
                : m == "CreateTranslatedKey" ? new valreza.Translation.TranslatedKey((string)a[0], (string)a[0]) : (object)null);
        }

        private static IEnumerable<LayoutItem> All(LayoutItem item) => new[] { item }.Concat(item.Childs.SelectMany(All));

        // Export states: changing a listed state saves it under the stored record's id.
        [Fact]
        public void ExportStateChangeIsSavedUnderTheStoredRecordsId()
        {
            var updated = new List<DocumentExportState>();
            var stored = new DocumentExportState(42) { DocumentId = "doc-1", TypeName = "D3", Message = "", State = ExportState.Wait, LastChangeOn = new DateTime(2024, 5, 1) };
            Fake<IDocumentExportStateService>.Bind((m, a) =>
            {
                if (m == "Update") updated.Add((DocumentExportState)a[0]);
                return m == "GetStates" ? new List<DocumentExportState> { stored } : null;
            });
            using (var form = new FrmShowDocumentExportStates())
            {
                form.FillWithDocumentId("doc-1");
                var grid = (DataGridView)form.GetType().GetField("_dgMain", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                grid.Rows[0].Cells["colState"].Value = ExportState.Failed.ToString();
            }
            var saved = Assert.Single(updated);
            Assert.Equal(42, saved.Id);
            Assert.Equal(ExportState.Failed, saved.State);
        }

        // Standard layout: the receiver (debtor number) gets its receiver control only.
        [Fact]
        public void StandardLayoutShowsTheReceiverOnce()
        {
            var fields = new List<Field>
            {
                new Field { Id = 1, Name = "Debitor", InternalName = "DebitorNumber" },
                new Field { Id = 2, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" },
            };
            Fake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsForProfile" ? fields : null);
            var layout = new StandardCompletionLayoutFactory().Create(new Profile { Name = "Standard" }, new Doctype { Name = "Rechnung" });
            Assert.Equal(CompletionControlTypeNames.ContactControl, Assert.Single(All(layout.Root), i => i.DataSourceName == "Debitor").TypeName);
        }

        // Accounting layout: without the miscellaneous tab, the invoice head panel takes the
        // fields that the layout does not show.
        [Fact]
        public void AccountingLayoutKeepsTheHeadPanelForFieldsItDoesNotShow()
        {
            var layout = new SinglePageBuchhaltungLayoutFactory().Create(new Profile { Name = "BUCHHALTUNG" }, new Doctype { Name = "Rechnung" });
            Assert.Equal("InvoiceHeadPanel", layout.MiscellanenousContainer);
        }

        // Expertise and glass layouts: each field of the vehicle tab has one control, so what the
        // user types there is what is saved.
        [Fact]
        public void VehicleTabShowsEachFieldOnce()
        {
            foreach (var factory in new WinFormLayoutFactoryBase[] { new ExpertiseLayoutFactoryWithoutDB(), new GlasCompletionLayoutFactory() })
            {
                var vehiclePanel = All(factory.Create(new Profile { Name = "Gutachten" }).Root).Single(i => i.Name == "VehiclePanel");
                Assert.All(vehiclePanel.Childs.Where(i => !string.IsNullOrEmpty(i.DataSourceName)).GroupBy(i => i.DataSourceName), g => Assert.Single(g));
            }
        }

        // Post distribution layout: each field of the addressee tab has a jump index of its own.
        [Fact]
        public void PostDistributionAddresseeTabGivesEachFieldItsOwnJumpIndex()
        {
            var layout = new PostDistributionLayoutFactory().Create(new Profile { Name = "Post" }, null);
            var tabFields = All(layout.Root).Where(i => !string.IsNullOrEmpty(i.DataSourceName) && i.JumpIndex >= 200 && i.JumpIndex < 300);
            Assert.All(tabFields.GroupBy(i => i.JumpIndex), g => Assert.Single(g));
        }
    }
}
