/*
 * Asks the user for a target file with a Windows save dialog and writes an XML tree there.
 * SaveExport returns the chosen path on success and null when the dialog is cancelled or saving
 * fails; a failure is logged and shown in a message box. The folder of the last chosen file is
 * kept in a static field, so every instance starts its next dialog there.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Tools;
using valreza.Translation.Service;
using Ninject;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace valreza.ImportExport.DocumentContainerExport.XMLExport
{
    public class XmlSaveDialog
    {
        /// <summary>
        /// Set before the save is attempted, so a failed save still moves the next start folder;
        /// null or whitespace falls back to the desktop.
        /// </summary>
        private static string _lastOutputDirectory;

        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlSaveDialog));

        public string SaveExport(XElement rootElement, string fileName)
        {
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.InitialDirectory = string.IsNullOrWhiteSpace(_lastOutputDirectory) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : _lastOutputDirectory;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.FileName = fileName;
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = ".xml";
                saveFileDialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";

                // Resolved before the dialog opens, though it is only used to translate the
                // failure message.
                ITranslationService transService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                DialogResult result = saveFileDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    try
                    {
                        _lastOutputDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
                        rootElement.Save(saveFileDialog.FileName);
                        fileName = saveFileDialog.FileName;
                        // This call sits inside the try, so if it throws, the catch reports
                        // failure and returns null even though the file was already written.
                        ExplorerController.OpenAndRememberExplorer(fileName);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                        MessageBoxAdapter.Show(transService.Translate(valreza.Translation.TranslationKeys.Export_fehlgeschlagen, "Export fehlgeschlagen!") + " " + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        fileName = null;
                    }
                }
                else
                {
                    fileName = null;
                }
            }
            return fileName;
        }
    }
}
