/*
 * Drives the modal dialogs of the presentation layer from inside their own message loop.
 * Ui.WhenShown arms a Windows Forms timer before a blocking ShowDialog or Show call. The dialog's
 * modal loop then fires the timer, which finds the newly opened form and runs the test's action on
 * it, usually filling a field and clicking a button. The blocking call then returns and the test
 * checks the result. The timer looks at Application.OpenForms, which the whole process shares, so
 * the assembly attribute turns off parallel tests; otherwise a timer could act on another test's
 * dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.AF.Presentation.Tests
{
    /// <summary>Drives a modal window: once a form of type T is open, the action runs on it.</summary>
    internal static class Ui
    {
        /// <summary>
        /// Returns the timer so that a caller expecting no such form can dispose it; otherwise it
        /// keeps polling and could act on a form of a later test.
        /// </summary>
        public static Timer WhenShown<T>(Action<T> action) where T : Form
        {
            // Only a form that opens after this call: one of an earlier test may still be closing.
            var before = Application.OpenForms.OfType<T>().ToList();
            // The timer ticks on the UI thread through the message loop, so it also runs while a
            // modal dialog blocks the test method.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Requiring Visible skips a form that exists but is not shown yet, so the action
                // runs only once the dialog is on screen.
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                if (form == null) return;
                // Stopped and disposed before the action, because the action may pump messages
                // again, for example by clicking a button that closes the dialog, and a second
                // tick would then run it twice.
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Searches all descendants; Single throws when no control or more than one has the name,
        /// so a renamed control fails the test at once.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// PerformClick raises the button's Click as a user click would, including any DialogResult
        /// that the button sets.
        /// </summary>
        public static void Click(Control parent, string name) => Find<Button>(parent, name).PerformClick();
    }

    public class DialogTests
    {
        [Fact]
        public void MessageBoxAdapterMapsTheSecondButtonOfYesNoToNo()
        {
            string shownText = null;
            Ui.WhenShown<frmMessageBox>(box =>
            {
                shownText = Ui.Find<Label>(box, "messageLabel").Text;
                // button2 is the second button of a Yes/No box, which the adapter reports as No.
                Ui.Click(box, "button2");
            });

            var result = MessageBoxAdapter.Show("Speichern?", "Frage", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

            Assert.Equal(DialogResult.No, result);
            Assert.Equal("Speichern?", shownText);
        }

        [Fact]
        public void MessageBoxClosedWithoutButtonIsCancel()
        {
            // The box is closed through the window rather than a button, which leaves the result
            // at Cancel.
            Ui.WhenShown<frmMessageBox>(box => box.Close());

            Assert.Equal(DialogResult.Cancel, MessageBoxAdapter.Show("Hinweis"));
        }

        [Fact]
        public void MessageBoxReportsTheCheckBoxAndTheFourthButton()
        {
            Ui.WhenShown<frmMessageBox>(box =>
            {
                // The check box is reported through the out parameter, apart from the button that
                // closes the box.
                Ui.Find<CheckBox>(box, "checkBox").CheckState = CheckState.Checked;
                Ui.Click(box, "buttonCancel");
            });

            var result = frmMessageBox.Show("Regel anlegen?", "Frage", CustomMessageBoxIcon.Question, "", "Ja", out bool neverAgain, "Später", "", "Nein", "");

            Assert.Equal(CustomDialogResult.No, result);
            Assert.True(neverAgain);
        }

        [Fact]
        public void InputBoxReturnsTheTypedTextOnOkAndThePresetOnCancel()
        {
            Ui.WhenShown<InputBox>(box =>
            {
                // The text is set directly on the exposed text box before OK takes it.
                box.TextBox.Text = "Rechnung 4711";
                Ui.Click(box, "btnOk");
            });
            Assert.Equal("Rechnung 4711", InputBox.ShowDialog("Vorgabe", "Titel", "Name eingeben"));

            Ui.WhenShown<InputBox>(box =>
            {
                box.TextBox.Text = "verworfen";
                // Cancel discards the typed text and returns the preset passed as the first
                // argument.
                Ui.Click(box, "btnCancel");
            });
            Assert.Equal("Vorgabe", InputBox.ShowDialog("Vorgabe", "Titel", "Name eingeben"));
        }

        [Fact]
        public void ChooseEnumCombinesCheckedFlags()
        {
            using (var form = new frmChooseEnum())
            {
                // Initialize sets the starting value Top; checking Left adds its flag, so with
                // AnchorStyles Top 1 and Left 4 the result is 5, Top | Left.
                form.Initialize(AnchorStyles.Top);
                Ui.WhenShown<frmChooseEnum>(f =>
                {
                    Ui.Find<CheckBox>(f, "checkBoxLeft").CheckState = CheckState.Checked;
                    Ui.Click(f, "btnOk");
                });

                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Equal(AnchorStyles.Top | AnchorStyles.Left, form.EnumObject);
            }
        }

        [Fact]
        public void ChooseEnumKeepsOneValueOfAPlainEnum()
        {
            using (var form = new frmChooseEnum())
            {
                form.Initialize(DockStyle.Top);
                // No dialog is needed: checking Fill updates the value at once, and because
                // DockStyle is not a flag enum, Top gets unchecked.
                Ui.Find<CheckBox>(form, "checkBoxFill").CheckState = CheckState.Checked;

                Assert.False(Ui.Find<CheckBox>(form, "checkBoxTop").Checked);
                Assert.Equal(DockStyle.Fill, form.EnumObject);
            }
        }

        [Fact]
        public void ChooseNameTakesTheTextOnOk()
        {
            using (var form = new frmChooseName())
            {
                Ui.WhenShown<frmChooseName>(f =>
                {
                    Ui.Find<TextBox>(f, "textBox1").Text = "Lieferant";
                    Ui.Click(f, "btnOK");
                });

                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Equal("Lieferant", form.Value);
            }
        }

        [Fact]
        public void CountDownChoiceFormClosesWithTheDefaultWhenTimeRunsOut()
        {
            using (var form = new CountDownChoiceForm("Export", "Weiter?", new CountDownChoiceForm.ButtonBehavior("Ja", DialogResult.Yes),
                       new CountDownChoiceForm.ButtonBehavior("Nein", DialogResult.No), DialogResult.Retry, 1))
            {
                // No click is scheduled, so ShowDialog returns only when the countdown ends. It
                // returns Retry, the default passed in, rather than the result of either button.
                Assert.Equal(DialogResult.Retry, form.ShowDialog());
            }
        }

        [Fact]
        public void CountDownChoiceFormWithoutArgumentsClosesWithTheClickedButton()
        {
            using (var form = new CountDownChoiceForm())
            {
                Ui.WhenShown<CountDownChoiceForm>(f => Ui.Click(f, "rightButton"));
                // Built without arguments, the form closes with Cancel when its right button is
                // clicked.
                Assert.Equal(DialogResult.Cancel, form.ShowDialog());
            }
        }
    
        [Fact]
        public void InfoMessageBoxShowsHeadlineAndDetails()
        {
            string head = null, detail = null;
            Ui.WhenShown<Dialogs.InfoMessageBox>(box =>
            {
                head = Ui.Find<Label>(box, "lblHeadInfo").Text;
                detail = Ui.Find<Control>(box, "txtDetailedInfo").Text;
                Ui.Click(box, "btnClose");
            });

            // The first argument becomes the detail text and the caption becomes the headline.
            MessageBoxAdapter.ShowInfoMessageBox("3 Belege exportiert", "Export");

            Assert.Equal("Export", head);
            Assert.Equal("3 Belege exportiert", detail);
        }
    }
}
