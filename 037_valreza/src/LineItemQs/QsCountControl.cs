using valreza.CaptureThis.Common.Presentation;
using valreza.LineItemQs.Manager;
using System.Collections.Generic;
using System;

namespace valreza.LineItemQs
{
    /// <summary>
    /// Quality Assurance Count Control für einzelne Splates
    /// </summary>
    public partial class QsCountControl : ControlBase
    {
        /// <summary>
        /// Kept so the click handlers can hand out the file lists of the last result set.
        /// </summary>
        private LineItemQsResult qsResult = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public QsCountControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Setzt das Count Result
        /// </summary>
        public LineItemQsResult QsResult
        {
            // Write-only. Setting null resets every count to "0", and clicks then report null
            // Files.
            set
            {
                qsResult = value;

                if (value != null)
                {
                    lblFiles.Text = value.CheckedFiles.ToString();
                    lblCorrect.Text = value.CorrectFilesCount.ToString();
                    lblRowsCompletion.Text = value.CompletionRowsCount.ToString();
                    // The designer hides this label, but it is still kept current.
                    lblRowsRecognition.Text = value.RecognitionRowsCount.ToString();
                    lblRowsCorrect.Text = value.CorrectRowsCount.ToString();
                    lblRowsWrong.Text = value.WrongRowsCount.ToString();
                    lblWrong.Text = value.WrongFilesCount.ToString();
                }
                else
                {
                    lblFiles.Text = "0";
                    lblCorrect.Text = "0";
                    lblRowsCompletion.Text = "0";
                    lblRowsRecognition.Text = "0";
                    lblRowsCorrect.Text = "0";
                    lblRowsWrong.Text = "0";
                    lblWrong.Text = "0";
                }
            }
        }

        /// <summary>
        /// EventHandler for Labels
        /// </summary>
        public event LabelClickedEventHandler LabelClicked;

        /// <summary>
        /// Label´s wurde angeklickt
        /// </summary>
        /// <param name="label">Label non of Correct and Wrong</param>
        private void OnLabelClicked(ClickedLabel label)
        {
            // Does nothing without a subscriber. Files stays null when no result is set or the
            // label is neither Correct nor Wrong.
            if (LabelClicked != null)
            {
                List<string> files = null;

                if (qsResult != null)
                {
                    switch (label)
                    {
                        case ClickedLabel.Correct:
                            files = qsResult.CorrectFiles;
                            break;

                        case ClickedLabel.Wrong:
                            files = qsResult.WrongFiles;
                            break;
                    }
                }

                // The args hold the result's own list instance, so a handler that changes it
                // changes the result too.
                var args = new LabelClickedEventArgs(label, files);

                LabelClicked(this, args);
            }
        }

        /// <summary>
        /// Label Correct Click Event
        /// </summary>
        /// <param name="sender">Objekt welches das Event ausgelöst hat</param>
        /// <param name="e">EventArgs</param>
        private void lblCorrect_Click(object sender, EventArgs e)
        {
            // Wired to lblCorrect in the designer.
            OnLabelClicked(ClickedLabel.Correct);
        }

        /// <summary>
        /// Label Wrong Click Event
        /// </summary>
        /// <param name="sender">Objekt welches das Event ausgelöst hat</param>
        /// <param name="e">EventArgs</param>
        private void lblWrong_Click(object sender, EventArgs e)
        {
            // Wired to lblWrong in the designer.
            OnLabelClicked(ClickedLabel.Wrong);
        }
    }
}
