using System;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Workflow.Core;
using Xunit;

namespace FenleZa.Tests
{
    public class FenleZaCompletionEventsTests
    {
        [Fact]
        public void SavingNeedsTheSubtypeSupplierOrCostInvoice()
        {
            // The completion screen (116) creates the events by the type name that the profile stores.
            var events = new AssemblyService().GetInterfaceObject<ICompletionEvents>("FenleZa.FenleZaCompletionEvents, FenleZa");
            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            document.GetOrCreateDocumentField("UserDefined1").Set("Gutschrift");
            var saving = new PreDocumentSavingEventArgs(document, "user");
            events.OnDocumentSaving(this, saving);
            Assert.True(saving.Cancel);
            Assert.Contains("'Gutschrift'", saving.Message);

            document.GetOrCreateDocumentField("UserDefined1").Set("Kostenrechnung");
            saving = new PreDocumentSavingEventArgs(document, "user");
            events.OnDocumentSaving(this, saving);
            Assert.False(saving.Cancel);

            // A supplier invoice needs at least one line in the completion screen's line item table.
            var lineItems = new ServiceFake<ILineItemCompletionControl>((m, a) => m == "get_LineItemTable" ? new LineItemDataTable("Invoice Line Items") : null).Service;
            CompletionSession.Instance.CompletionLayoutContainer = new ServiceFake<ICompletionLayoutContainer>((m, a) =>
                m == "GetControlByInternalName" && (string)a[0] == "Invoice Line Items" ? lineItems : null).Service;
            document.GetOrCreateDocumentField("UserDefined1").Set("Lieferantenrechnung");
            saving = new PreDocumentSavingEventArgs(document, "user");
            events.OnDocumentSaving(this, saving);
            Assert.True(saving.Cancel);
            Assert.Equal("Es muss mindestens eine Positionszeile vorhanden sein!", saving.Message);
        }
    }
}
