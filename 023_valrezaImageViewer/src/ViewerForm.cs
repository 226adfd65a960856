/*
 * Hosts the image viewer control in a window that opens a file passed in or found on the command
 * line. When OCR items are reported it outlines the largest one, and it accepts files dropped onto
 * the viewer. Drop events and the load button show any exception through HandleException.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;

namespace valreza.ImageViewer
{
    public sealed partial class ViewerForm : FormBase
    {

        #region Constructors

        public ViewerForm()
            : this("")
        {

        }

        /// <summary>
        /// Setup is skipped in the designer and under Visual Studio, where the viewer keeps its
        /// defaults and no file is loaded.
        /// </summary>
        public ViewerForm(string fileName)
        {
            InitializeComponent();

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                valrezaViewer1.EnableOcrFunctions = false;
                valrezaViewer1.EnableLoadFileFunctions = true;

                valrezaViewer1.ReportItems += valrezaViewer1_ReportItems;
                valrezaViewer1.RotateAllPages = true;

                // The load button is shown only on a developer PC or in the support data viewer.
                btLoad.Visible = DebugTools.IsDeveloperPC() || ApplicationExecutableHelper.IsSupportDataViewer;

                valrezaViewer1.AllowDrop = true;
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    // Without an explicit file, the first command-line argument ending in .ocr,
                    // .pdf or .tiff is used; the check ignores case.
                    string[] arguments = Environment.GetCommandLineArgs();
                    foreach (string argument in arguments)
                    {
                        string argumentLower = argument.ToLower();
                        if (argumentLower.EndsWith(".ocr") || argumentLower.EndsWith(".pdf") || argumentLower.EndsWith(".tiff"))
                        {
                            fileName = argument;
                            break;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    ShowImage(fileName);
                }

            }
        }

        #endregion Constructors

        #region Methods

        public void ShowImage(string fileName)
        {
            valrezaViewer1.ShowImage(fileName);
        }

        private void valrezaViewer1_ReportItems(object sender, ReportOcrItemEventArgs e)
        {
            try
            {
                if (e.Items != null && e.Items.Any())
                {
                    // Only the item with the largest region area is outlined, and it stays drawn
                    // persistently.
                    var item = e.Items.OrderByDescending(x => x.Region.GetArea()).First();
                    var region = new HighlightRegion(item.Region);
                    valrezaViewer1.DrawRectangle(region, PaintMode.Persistent);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btLoad_Click(object sender, EventArgs e)
        {
            try
            {
                valrezaViewer1.ShowOpenFileDialog();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


        #endregion Methods

        private void valrezaViewer1_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Only the first dropped file is opened, through the OCR-checking load path.
                var fileDrop = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (var item in fileDrop)
                {
                    valrezaViewer1.ShowImageWithOcrCheck(item);
                    Console.WriteLine(item);
                    break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void valrezaViewer1_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; for other data the drop effect is left unchanged.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {

                e.Effect = DragDropEffects.All;
            }
        }
    }
}
