/*
 * Offers a two-entry context menu for starting recognition, either at the mouse cursor or at a
 * given screen point. Both entries call the viewer control's ResetAllRecognitionStates on the
 * shared WorkingObject and differ only in the flag they pass. Any exception they raise goes to the
 * exception handler resolved from the IoC kernel.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.Services.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Training
{
    public class RecStarterContextMenueHelper
    {
        /// <summary>
        /// Uses the current mouse cursor position, which is in screen coordinates, so the menu
        /// opens where the user clicked.
        /// </summary>
        public static void ShowRecOptions()
        {
            ShowRecOptions(Cursor.Position);
        }

        public static void ShowRecOptions(System.Drawing.Point screenLocation)
        {
            // A fresh menu is built on every call; the handlers are static and keep no state
            // between calls.
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // Each item gets translated text, no image and its own click handler.
            contextMenu.Items.Add(translationService.Translate(
                TranslationKeys.Dokumente_erkennen, "Alle geladenen Dokumente erkennen"), null, recognizeAllDocuments_Click);
            contextMenu.Items.Add(translationService.Translate(
                TranslationKeys.Ein_Dokument_erkennen, "Nur aktuelles Dokument erkennen"), null, recognizeCurrentDocument_Click);

            contextMenu.Show(screenLocation);

        }

        private static void recognizeAllDocuments_Click(object sender, EventArgs e)
        {
            try
            {
                // The "all loaded documents" entry passes false, while the "current document"
                // entry below passes true.
                WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates(false);
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown from the click handler; the resolved handler deals
                // with them.
                HandleException(ex);
            }
        }

        private static void recognizeCurrentDocument_Click(object sender, EventArgs e)
        {
            try
            {
                WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates(true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private static void HandleException(Exception ex)
        {
            // The handler is resolved from the kernel on each failure rather than being cached.
            var expHandler = IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>();
            expHandler.HandleException(ex);
        }
    }
}
