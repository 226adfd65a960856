/*
 * Lists the available shortcuts grouped by their group text, lets the user reassign a row's key by
 * pressing a new combination, and exports the list as HTML for printing or saving. SetShortCuts
 * stores the collection and fills the list view. The list view's KeyDown handler then edits those
 * same ShortCut objects through UpdateKeyCode and ChangeShortCuts. Printing and saving both render
 * the stored collection through ShortCutHtmlPrinter, and every handler with a try block passes its
 * errors to HandleException.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace valreza.AF.Presentation.ShortCuts
{
    public partial class ShortCutListForm : XtraForm, IForm
    {
        private bool editingKey = false;
        /// <summary>
        /// Stays null until SetShortCuts is called with a value; print and save do nothing while it
        /// is null.
        /// </summary>
        private IEnumerable<ShortCut> _shortCuts = null;
        private string _captionFrage;
        /// <summary>
        /// Set only by Translate, so when the constructor skips translation these stay null.
        /// </summary>
        private string _escQuestion;

        public ShortCutListForm()
        {
            InitializeComponent();

            headlinePanel.Visible = true;
            // Translation is skipped in the designer and when DebugTools.IsVisualStudio holds, so
            // the designer's German texts remain.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
            }
        }

        private void Translate()
        {
            Text = Resource.Shortcuts;
            btnCancel.Text = Resource.Cancel;
            btnOk.Text = Resource.Ok;
            btnPrint.Text = Resource.Print;
            btnSave.Text = Resource.Save;
            btnSaveAsHTML.Text = Resource.SaveAsHTML;

            columnHeader1.Text = Resource.Shortcut;
            columnHeader2.Text = Resource.Description;

            _captionFrage = Resource.Question;
            _escQuestion = Resource.Esc_Question;
        }

        /// <summary>
        /// Returns the form itself so the caller can chain a Show or ShowDialog call. A null value
        /// leaves the list empty. FillListView adds items without clearing existing ones.
        /// </summary>
        public ShortCutListForm SetShortCuts(IEnumerable<ShortCut> value)
        {
            _shortCuts = value;
            if (_shortCuts != null)
            {
                FillListView();
            }

            return this;
        }

        private void FillListView()
        {
            // Only available shortcuts are shown. Sorting by DisplayText before grouping gives
            // sorted rows within each group, because GroupBy keeps the source order. Groups appear
            // in the order their first member is met.
            var groups = _shortCuts.Where(s => s.Available).OrderBy(s => s.DisplayText).GroupBy(s => s.GroupDisplayText);
            foreach (var group in groups)
            {
                // Every member of the outer group shares one GroupDisplayText, so this yields a
                // single inner group holding the whole group.
                var innerGroups = group.GroupBy(s => s.GroupDisplayText);
                var g = new ListViewGroup("ListViewGroup", HorizontalAlignment.Left)
                {
                    Header = group.Key,
                };

                shortCutsListView.Groups.Add(g);
                // Duplicates are detected per group on KeyList plus DisplayText. For example, two
                // shortcuts with the same keys and text in one group give one row, while the same
                // pair in two groups gives one row in each.
                var keysUsed = new List<string>();
                foreach (var innerGroup in innerGroups)
                {
                    foreach (ShortCut shortCut in innerGroup)
                    {
                        var key = shortCut.KeyList + " " + shortCut.DisplayText;
                        if (!keysUsed.Contains(key))
                        {
                            keysUsed.Add(key);
                            var i = new ListViewItem();
                            i.Text = shortCut.KeyList;
                            i.SubItems.Add(shortCut.DisplayText);
                            i.Group = g;
                            shortCutsListView.Items.Add(i);
                        }
                    }
                }
            }
        }

        private void ShortCutListForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        private void ShortCutListForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is on, so the form sees each character before the focused control;
            // marking it handled stops typed characters from reaching the list view.
            e.Handled = true;
        }

        private void ChangeShortCuts(KeyEventArgs e, IEnumerable<ShortCut> shortCuts)
        {
            foreach (var shortCut in shortCuts)
            {
                shortCut.Alt = e.Alt;
                shortCut.Control = e.Control;
                shortCut.Keys = e.KeyCode;
                shortCut.Shift = e.Shift;
            }
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            editingKey = true;
        }

        private void listView1_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void listView1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Plain Up and Down keep moving the selection. With any modifier held they fall
                // through and are assigned as a new shortcut.
                if (!e.Control && !e.Alt && !e.Shift)
                {
                    if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                    {
                        return;
                    }
                }
                // F1 closes the form whatever is selected and is never assigned.
                if (e.KeyCode == Keys.F1)
                {
                    Close();
                }
                else
                {
                    var rows = shortCutsListView.SelectedItems;
                    // With no row or several rows selected, Escape closes the form. With one row
                    // selected the user is asked: No closes, Yes falls through and assigns Escape
                    // to that row.
                    if (e.KeyCode == Keys.Escape)
                    {
                        if (rows.Count != 1)
                        {
                            Close();
                            return;
                        }
                        
                        if (MessageBoxAdapter.Show(_escQuestion, _captionFrage, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                        {
                            Close();
                            return;
                        }
                    }

                    // Every other key is assigned to the selected row, including a lone modifier.
                    // Pressing only Ctrl gives KeyCode ControlKey with Control set.
                    UpdateKeyCode(e, rows);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Changes every shortcut whose KeyList, DisplayText and GroupDisplayText match the first
        /// selected row, so entries merged into one row by FillListView are all reassigned together.
        /// Nothing happens when no row is selected.
        /// </summary>
        private void UpdateKeyCode(KeyEventArgs e, ListView.SelectedListViewItemCollection row)
        {
            if (row.Count > 0 && row[0].Text != null)
            {
                var displayText = row[0].SubItems[1].Text;
                var group = row[0].Group;
                var keyList = row[0].Text;
                // Rows always carry a group from FillListView, so Header is available. Matching on
                // all three texts finds every shortcut that was merged into this row.
                var shortCuts = _shortCuts.Where(c => c.KeyList == keyList && c.DisplayText == displayText && c.GroupDisplayText == group.Header).ToList();
                if (shortCuts.Any())
                {
                    // If any matched shortcut fits Keys.F1 with these arguments, the whole row is
                    // left unchanged.
                    if (shortCuts.Any(x => x.Match(Keys.F1, false, false, false, null)))
                    {
                        return;
                    }
                    ChangeShortCuts(e, shortCuts);
                    // All matched shortcuts now hold the same keys, so the first one's KeyList is
                    // the new row text.
                    row[0].Text = shortCuts.ElementAt(0).KeyList;
                }
            }
        }


        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                if (_shortCuts != null)
                {
                    var printer = new ShortCutHtmlPrinter();
                    var html = printer.CreateHTML(_shortCuts);
                    // The browser must be parented to the form to load HTML. Printing waits for
                    // DocumentCompleted because the preview needs the loaded document.
                    var wb = new WebBrowser() { Parent = this };
                    wb.DocumentCompleted += wbForPrinting_DocumentCompleted;
                    wb.DocumentText = html;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void wbForPrinting_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                var browser = (WebBrowser)sender;
                browser.ShowPrintPreviewDialog();
                browser.Dispose();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void HandleException(Exception ex)
        {
            // Uses an IExceptionHandler from the IoC kernel when one is registered; otherwise the
            // full exception text is shown in a message box.
            var handler = Kernel.Instance.TryGet<IExceptionHandler>();
            if (handler != null)
            {
                handler.HandleException(ex);
            }
            else
            {
                MessageBoxAdapter.Show(ex.ToString());
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnSaveAsHTML_Click(object sender, EventArgs e)
        {
            try
            {
                if (_shortCuts != null)
                {
                    var printer = new ShortCutHtmlPrinter();
                    var html = printer.CreateHTML(_shortCuts);

                    using (var saveFileDialog = new SaveFileDialog())
                    {
                        saveFileDialog.InitialDirectory =
                            Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        saveFileDialog.AddExtension = true;
                        saveFileDialog.DefaultExt = "html";
                        // The default name is the prefix, the translated shortcuts title and
                        // ".html", offered in the user's desktop folder.
                        saveFileDialog.FileName = "CaptureThis_" + Resource.Shortcuts + "." + saveFileDialog.DefaultExt;
                        if (saveFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            File.WriteAllText(saveFileDialog.FileName, html);
                            if (File.Exists(saveFileDialog.FileName))
                            {
                                // Process.Start with a file path opens the saved page in the
                                // program associated with .html files.
                                Process.Start(saveFileDialog.FileName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
