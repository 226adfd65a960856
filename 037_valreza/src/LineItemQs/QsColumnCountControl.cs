using valreza.CaptureThis.Common.Presentation;
using valreza.LineItemQs.Manager;
using System.Collections.Generic;
using System;

namespace valreza.LineItemQs
{
    /// <summary>
    /// Quality Assurance Count Control für einzelne Splates
    /// </summary>
    public partial class QsColumnCountControl : ControlBase
    {
        /// <summary>
        /// Kept so the click handlers can hand out the file lists of the last result set.
        /// </summary>
        private ColumnResult columnResult;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public QsColumnCountControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Setzt das Count Result
        /// </summary>
        public ColumnResult ColumnResult
        {
            // Write-only. Setting null resets every count to "0", and clicks then report null
            // Files.
            set
            {
                columnResult = value;

                if (value != null)
                {
                    lblFiles.Text = value.FileCount.ToString();
                    lblCellsCorrect.Text = value.CorrectRelatedCells.ToString();
                    // WrongCells subtracts the correct cells from AllCells, not from RelatedCells,
                    // so it also counts cells outside the related set.
                    lblCellsWrong.Text = value.WrongCells.ToString();
                    lblCompleteCorrect.Text = value.CompleteFileCorrect.ToString();
                    lblCells.Text = value.AllCells.ToString();
                    lblWrong.Text = value.WrongFilesCount.ToString();
                }
                else
                {
                    lblFiles.Text = "0";
                    lblCellsCorrect.Text = "0";
                    lblCellsWrong.Text = "0";
                    lblCompleteCorrect.Text = "0";
                    lblCells.Text = "0";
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

                if (columnResult != null)
                {
                    switch (label)
                    {
                        case ClickedLabel.Correct:
                            files = columnResult.CorrectFiles;
                            break;

                        case ClickedLabel.Wrong:
                            files = columnResult.WrongFiles;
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
            // Wired to lblCompleteCorrect in the designer.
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
