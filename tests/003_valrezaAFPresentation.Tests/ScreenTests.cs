/*
 * Drives the WinForms and DevExpress building blocks of valreza.AF.Presentation through real
 * forms. It covers the exception handlers bound in the Ninject kernel, LayoutFactory skin
 * selection, shortcut lists, the list switcher, the content management buttons, the progress bar,
 * the file-or-folder box, the grid, splash, control tree and property grid forms, and
 * ControlTools. Each test shows the control on a form, acts on it by clicks or calls, and asserts
 * on the state it reads back. Rebind in the kernel replaces the handler binding for every later
 * Get in the process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using Ninject;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Presentation.Controls;
using valreza.AF.Presentation.Controls.Helper;
using valreza.AF.Presentation.ExceptionHandler;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.AF.Presentation.SplashScreen;
using Xunit;

namespace valreza.AF.Presentation.Tests
{
    /// <summary>A skin descriptor as the skin parts write them, for LayoutFactory to register.</summary>
    public class TestSkinDescriptor
    {
        /// <summary>
        /// LayoutFactory.SetupLayout is expected to find "Testskin" through this property when the
        /// test assembly is passed in.
        /// </summary>
        public string[] SkinInfo1 => new[] { "Testskin", "testskin." };
    }

    public class ScreenTests
    {
        [Fact]
        public void DetailedExceptionHandlerFromTheKernelShowsTheDetails()
        {
            IoC_Kernel.Kernel.Instance.Rebind<IExceptionHandler>().To<DetailedExceptionHandler>();
            string details = null, fatalError = null;
            var fatalErrorWatch = Ui.WhenShown<frmMessageBox>(box =>
            {
                fatalError = Ui.Find<Label>(box, "messageLabel").Text;
                box.Close();
            });
            Ui.WhenShown<DetailedExceptionHandlerForm>(form =>
            {
                details = Ui.Find<TextBox>(form, "txtDetailedError").Text;
                form.Close();
            });

            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException("Import fehlgeschlagen", new InvalidOperationException("Datei gesperrt"));
            fatalErrorWatch.Dispose();

            // With the detailed handler bound, the error must appear only in
            // DetailedExceptionHandlerForm, so fatalError must stay null.
            Assert.Null(fatalError);
            Assert.Contains("Fehlermeldung: Import fehlgeschlagen", details);
            Assert.Contains("System.InvalidOperationException: Datei gesperrt", details);
        }

        [Fact]
        public void DetailedExceptionHandlerShowsASimpleMessageAsPlainBox()
        {
            string text = null;
            Ui.WhenShown<frmMessageBox>(box =>
            {
                text = box.Text + "|" + Ui.Find<Label>(box, "messageLabel").Text;
                Ui.Click(box, "button1");
            });

            new DetailedExceptionHandler().HandleException(new SimpleMessageException("Kein Profil gewählt"));

            // The substring starts at the separator, so the caption is not checked; the label text
            // must begin with the exception message.
            Assert.StartsWith("|Kein Profil gewählt", text.Substring(text.IndexOf('|')));
        }

        [Fact]
        public void SimpleMessageBoxExceptionHandlerFromTheKernelShowsTheException()
        {
            IoC_Kernel.Kernel.Instance.Rebind<IExceptionHandler>().To<SimpleMessageBoxExceptionHandler>();
            string caption = null, text = null;
            Ui.WhenShown<frmMessageBox>(box =>
            {
                caption = box.Text;
                text = Ui.Find<Label>(box, "messageLabel").Text;
                Ui.Click(box, "button1");
            });

            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(new TimeoutException("Server antwortet nicht"));

            // The simple handler shows the message as the box caption and the full exception text,
            // type name included, as the label.
            Assert.Equal("Server antwortet nicht", caption);
            Assert.Contains("System.TimeoutException: Server antwortet nicht", text);
        }

        [Fact]
        public void LayoutFactorySetsRegisteredAndDefaultSkins()
        {
            LayoutFactory.SetupLayout("Testskin", new[] { typeof(TestSkinDescriptor).Assembly });
            Assert.Equal("Testskin", UserLookAndFeel.Default.ActiveSkinName);

            LayoutFactory.SetupLayout("Blue");
            Assert.Equal("Blue", UserLookAndFeel.Default.ActiveSkinName);

            // An empty skin name falls back to "Black", which the test expects as the default.
            LayoutFactory.SetupLayout(string.Empty);
            Assert.Equal("Black", UserLookAndFeel.Default.ActiveSkinName);
        }

        [Fact]
        public void ShortCutListRunsTheMatchingShortCutAndPrintsItAsHtml()
        {
            int saved = 0;
            var context = new object();
            IShortCutList list = new ShortCutList();
            // The first flag stands for Control here: Control+S runs the action, while plain S is
            // rejected in the next assertion and leaves saved at 1.
            list.Add(new ShortCut(Keys.S, "Speichern", true, false, false, context, () => { saved++; return true; }, "Allgemein", Guid.NewGuid(), true));
            list.Add(new ShortCut(Keys.F5, "Aktualisieren", false, false, false, context, () => true, "Ansicht", Guid.NewGuid(), true));

            Assert.True(list.Handle(Keys.Control | Keys.S, context));
            Assert.False(list.Handle(Keys.S, context));
            Assert.Equal(1, saved);

            using (var form = new ShortCutListForm().SetShortCuts(list))
            {
                // The form lists both shortcuts, one item each.
                Assert.Equal(2, Ui.Find<ListView>(form, "shortCutsListView").Items.Count);
            }

            string html = new ShortCutHtmlPrinter().CreateHTML(list);
            Assert.Contains("<h3 class=\"group\">Allgemein</h3>", html);
            Assert.Contains("<td>Speichern</td>", html);
            Assert.Contains(".cadoTable", html);

            // A shortcut for a focused plain control runs while that control has the focus.
            using (var form = new Form())
            {
                var box = new TextBox();
                form.Controls.Add(box);
                form.Show();
                box.Focus();
                // This shortcut's context is the focused text box itself, and the same box is
                // passed to Handle; saved goes from 1 to 2.
                list.Add(new ShortCut(Keys.F7, "Suchen", false, false, false, box, () => { saved++; return true; }, "Allgemein", Guid.NewGuid()));
                Assert.True(list.Handle(Keys.F7, box));
                Assert.Equal(2, saved);
            }
        }

        [Fact]
        public void ListSwitcherControlPagesThroughItsItems()
        {
            // There are twelve items and five per page, so page 1 shows items 1 to 5, page 2 items
            // 6 to 10, and page 3 items 11 and 12.
            var items = Enumerable.Range(1, 12).Select(i => (object)("Beleg " + i)).ToList();
            object selected = null;
            using (var form = new Form())
            {
                var switcher = new ListSwitcherControl { ViewingCountPerGroup = 5, Items = items };
                switcher.ListSelectionChanged += (sender, e) => selected = e.selectedObject;
                form.Controls.Add(switcher);
                form.Show();
                switcher.Initialize();
                // Initialize selects the first item of the first page.
                Assert.Equal("Beleg 1", selected);

                Ui.Click(switcher, "btnNext");

                Assert.Equal(2, switcher.CurrentPage);
                Assert.Equal("Beleg 6", selected);
                Assert.Equal(items.Skip(5).Take(5), switcher.GetVisibleItems());
                // The text box shows the visible range and the total, here 6 to 10 of 12.
                Assert.Equal("6-10/12", Ui.Find<TextBox>(switcher, "txtAuswahl").Text);

                // On the last page, removing an earlier item pulls nothing in and shows no panel twice.
                Ui.Click(switcher, "btnNext");
                int added = 0;
                switcher.PanelControlAdded += (sender, e) => added++;
                // After the removal, 11 items remain; page 3 starts at the eleventh one, so only
                // "Beleg 12" stays visible and no panel is added.
                switcher.RemoveItem("Beleg 1");
                Assert.Equal(new object[] { "Beleg 12" }, switcher.GetVisibleItems());
                Assert.Equal(0, added);
            }
        }

        [Fact]
        public void ListSwitcherControlStartsWithoutItemsAndTakesAnInsertedOne()
        {
            using (var form = new Form())
            {
                var switcher = new ListSwitcherControl { ViewingCountPerGroup = 5 };
                form.Controls.Add(switcher);
                form.Show();
                switcher.Initialize();
                // Initialize runs once with no items and once with an empty list; after that,
                // inserting must still show the new item on the current page.
                switcher.Items = new List<object>();
                switcher.Initialize();
                switcher.InsertItemOnCurrentPage("Beleg 1");
                Assert.Equal(new object[] { "Beleg 1" }, switcher.GetVisibleItems());
            }
        }

        [Fact]
        public void ContentManagementControlRaisesTheActionsOfItsVisibleEnabledButtons()
        {
            var raised = new List<ContentManagementControl.Action>();
            using (var form = new Form())
            {
                var control = new ContentManagementControl();
                control.MenuButtonClicked += (sender, e) => raised.Add(e.clickedButton);
                form.Controls.Add(control);
                form.Show();
                // Only save and refresh are shown, so Control+N below raises nothing.
                control.ViewButtons(ContentManagementControl.Action.save, ContentManagementControl.Action.refresh);

                Ui.Click(control, "btnRefresh");
                control.HandleKey(new PreviewKeyDownEventArgs(Keys.Control | Keys.S));
                control.HandleKey(new PreviewKeyDownEventArgs(Keys.Control | Keys.N));
                control.SaveEnabled = false;
                // Disabling save stops Control+S from raising it, which leaves exactly refresh and
                // save in the list.
                control.HandleKey(new PreviewKeyDownEventArgs(Keys.Control | Keys.S));
            }

            Assert.Equal(new List<ContentManagementControl.Action> { ContentManagementControl.Action.refresh, ContentManagementControl.Action.save }, raised);
        }

        [Fact]
        public void ValrezaProgressBarFillsTheShareOfItsValueAndRunsAMarqueeInstead()
        {
            using (var form = new Form())
            {
                var bar = new ValrezaProgressBar { Width = 200, Height = 10, Value = 30 };
                form.Controls.Add(bar);
                form.Show();
                // Renders the bar into a bitmap and tests whether the pixel in column x, row 5,
                // has the bar's brush colour.
                Func<int, bool> filled = x => { using (var b = new Bitmap(200, 10)) { bar.DrawToBitmap(b, new Rectangle(0, 0, 200, 10)); return b.GetPixel(x, 5).ToArgb() == bar.BrushColor.ToArgb(); } };
                // A value of 30 on a 200-pixel bar fills 60 columns, 0 to 59, so column 59 is
                // filled and column 60 is not.
                Assert.True(filled(59));
                Assert.False(filled(60));

                // The marquee block starts left of the bar and moves in.
                bar.Style = ProgressBarStyle.Marquee;
                Assert.False(filled(0));
                var until = DateTime.Now.AddSeconds(5);
                while (!filled(150) && DateTime.Now < until) Application.DoEvents();
                Assert.True(filled(150));

                bar.Style = ProgressBarStyle.Continuous;
                // Back in continuous style with value 30, only columns 0 to 59 are filled again.
                Assert.False(filled(150));
            }
        }

        [Fact]
        public void FileOrFolderTextboxTakesTheFolderChosenInItsDialog()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ordner-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Belege"));
            try
            {
                using (var form = new Form())
                {
                    var box = new FileOrFolderTextbox { ButtonClickBehavior = ButtonClickBehavior.FolderBrowser, Text = dir };
                    form.Controls.Add(box);
                    form.Show();
                    var dialogWatch = Ui.WhenShown<Form>(dialog =>
                    {
                        // The dialog is expected to hold exactly one tree and one button labelled
                        // OK.
                        var tree = FindAll<TreeView>(dialog).Single();
                        tree.SelectedNode = FindFolderNode(tree.Nodes, Path.Combine(dir, "Belege"));
                        FindAll<Button>(dialog).Single(b => b.Text == "OK").PerformClick();
                    });

                    Ui.Click(box, "selectFileOrFolderButton");
                    dialogWatch.Dispose();

                    Assert.Equal(Path.Combine(dir, "Belege"), box.Text);
                }
            }
            finally { Directory.Delete(dir, true); }
        }

        /// <summary>Opens the folder tree of Mono's folder dialog down to the path; its nodes hold their folder as RealPath.</summary>
        private static TreeNode FindFolderNode(TreeNodeCollection nodes, string path)
        {
            foreach (TreeNode node in nodes)
            {
                // Node types without a RealPath property give an empty folder; the trailing '/' is
                // trimmed so the folder can be compared with the path.
                var folder = (node.GetType().GetProperty("RealPath")?.GetValue(node) as string ?? "").TrimEnd('/');
                if (folder == path) return node;
                // Child nodes outside the path are skipped without expanding; root nodes and
                // "MyComputer:" are always expanded, because the path can lie below them.
                if (node.Parent != null && folder != "MyComputer:" && !path.StartsWith(folder + "/")) continue;
                node.Expand();
                var found = FindFolderNode(node.Nodes, path);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void DataGridFormShowsTheRowsOfItsTable()
        {
            var table = new DataTable("Positionen");
            table.Columns.Add("Artikel");
            table.Columns.Add("Menge", typeof(int));
            table.Rows.Add("Schrauben", 100);
            table.Rows.Add("Muttern", 250);

            using (var form = new DevExpressDataGridForm().InitData(table, "Details"))
            {
                form.Show();
                Application.DoEvents();

                Assert.True(form.Visible);
                Assert.Equal("Details", form.Text);
                Assert.Equal(2, form.GridControl.Rows.Count);
                Assert.Equal("Muttern", form.GridControl.Rows[1].Cells["Artikel"].Value);
                // The Menge column is typed int, so the cell holds the number 250, not the text
                // "250".
                Assert.Equal(250, form.GridControl.Rows[1].Cells["Menge"].Value);
            }
        }

        [Fact]
        public void SplashScreenShowsTheStatusUntilClosed()
        {
            frmProgressCaptureThis.ShowSplashScreen();
            frmProgressCaptureThis.SetStatus("Sicherung wird wiederhergestellt", 40);
            var splash = Application.OpenForms.OfType<frmProgressCaptureThis>().Single();
            // The label is read through Invoke, on the thread that owns the splash form.
            string status = (string)splash.Invoke((Func<string>)(() => Ui.Find<Label>(splash, "statusLabel").Text));

            frmProgressCaptureThis.CloseForm();

            Assert.Equal("Sicherung wird wiederhergestellt", status);
            // After CloseForm, no splash form may remain in Application.OpenForms.
            Assert.Empty(Application.OpenForms.OfType<frmProgressCaptureThis>());
        }
    
        [Fact]
        public void ControlTreeFormListsTheControlsOfAWindow()
        {
            using (var window = new Form { Name = "Rechnungsmaske" })
            {
                window.Controls.Add(new TextBox { Name = "betragTextBox" });
                var treeForm = ControlHelper.ControlTreeForm.ShowControlsDetails(window);
                var nodes = new List<string>();
                // Recursively collects the text of every tree node, so nested controls such as the
                // text box are found as well.
                void Collect(TreeNodeCollection collection) { foreach (TreeNode node in collection) { nodes.Add(node.Text); Collect(node.Nodes); } }
                Collect(FindAll<TreeView>(treeForm).Single().Nodes);
                treeForm.Close();

                Assert.Contains(nodes, n => n.Contains("Rechnungsmaske"));
                Assert.Contains(nodes, n => n.Contains("betragTextBox"));
            }
        }

        [Fact]
        public void BottomControlOfTypeIsTheLowestMatch()
        {
            var top = new TextBox { Top = 10 };
            var bottom = new TextBox { Top = 90 };
            var lowerLabel = new Label { Top = 120 };

            // The label lies lower than both text boxes but is ignored because it is not a
            // TextBox; of the two boxes, the one at Top 90 wins over the one at Top 10.
            Assert.Same(bottom, ControlTools.GetBottomControlOfType<TextBox>(new Control[] { top, bottom, lowerLabel }));
        }

        [Fact]
        public void PropertyGridFormShowsTheControlItWasGiven()
        {
            using (var window = new Form())
            {
                var amount = new TextBox { Name = "betragTextBox", Text = "12,50" };
                window.Controls.Add(amount);

                PropertyGridForm.ShowObjectDetails(amount);
                // Last() picks the newest PropertyGridForm when more than one is open.
                var gridForm = Application.OpenForms.OfType<PropertyGridForm>().Last();
                var caption = gridForm.Text;
                var grid = FindAll<PropertyGrid>(gridForm).Single();
                var codePath = Ui.Find<TextBox>(gridForm, "codePathTextBox").Text;
                var canFocus = Ui.Find<Button>(gridForm, "focusButton").Visible;
                gridForm.Close();

                // The caption lists the name, text, type and tab index of the control that was
                // shown.
                Assert.Equal("Name: 'betragTextBox', Text: '12,50', Type: System.Windows.Forms.TextBox, TAB: 0", caption);
                Assert.Same(amount, grid.SelectedObject);
                Assert.Equal(typeof(TextBox).Assembly.Location, codePath);
                Assert.True(canFocus);
            }
        }

        /// <summary>
        /// Searches depth-first below parent, returning each match before its descendants; parent
        /// itself is never included.
        /// </summary>
        private static IEnumerable<T> FindAll<T>(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => (c is T t ? new[] { t } : new T[0]).Concat(FindAll<T>(c)));
    }
}
