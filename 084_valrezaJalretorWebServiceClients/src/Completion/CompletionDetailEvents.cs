/*
 * Handles a key press in the completion form by resolving an archive id and opening the document
 * details dialog for it, passing an empty id when neither source yields one.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.CompletionV2.WinForm.Programmability;
using System;

namespace valreza.Jalretor.WebServiceClients.Completion {
    [Programmability("Beleg Details anzeigen", 999999)]
    [KeyDescription("Details anzeigen für Beleg")]
    public class CompletionDetailEvents : CompletionEventBase {

        public override void OnKeyPress(object sender, OnKeyPressEventArgs e) {
            var archiveId = "";
            if (String.IsNullOrWhiteSpace(archiveId)) archiveId = GetArchiveId();
            // Falls back to the "Barcode" field when GetArchiveId returns nothing usable; a null
            // field value becomes an empty string.
            if (String.IsNullOrWhiteSpace(archiveId)) archiveId = GetFieldValueUnsafe("Barcode")?.ToString() ?? "";
            // Collapses a whitespace-only result, such as a Barcode of "   ", to "" before the
            // dialog call.
            if (String.IsNullOrWhiteSpace(archiveId)) archiveId = "";

            // get a DocumentMonitor entry and show
            valreza.Completion.DocumentMonitor.Support.frmDocumentDetailsController.ShowDialog(archiveId, null);
        }

    }
}
