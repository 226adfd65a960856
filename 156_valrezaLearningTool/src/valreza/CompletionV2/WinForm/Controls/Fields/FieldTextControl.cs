/*
 * Shows a recognition result as read-only text in a rich text box and lets the user highlight a
 * search term in it. Initialize fills the box from a result, AddText appends lines to it, and
 * CellValue reads the lines back out through GetTextFromSynonyms. Each change in the search box
 * runs HighlightText again over the whole text.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Tools;
using valreza.Translation;
using valreza.AF.Common.Tools;
using System.Drawing;

namespace valreza.CompletionV2.WinForm.Controls.Fields
{
    public sealed partial class FieldTextControl : ControlBaseWithServices
    {
        private void Translate()
        {
            this.lblSuche.Text = this.TranslationService.Translate(TranslationKeys.Suchen, TranslationKeys.Suchen) + ":";
        }

        public FieldTextControl()
        {
            InitializeComponent();

            // Translation and the AutoSize change run only at run time, not while the control is
            // hosted in the designer or when DebugTools.IsVisualStudio is set.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
                this.AutoSize = false;
            }
        }

        public static void HighlightText(RichTextBox myRtb, string word, Color color)
        {
            // Selecting everything and painting it white first clears the marks of the previous
            // search, so a shorter or empty term leaves no old highlights behind.
            myRtb.SelectAll();
            myRtb.SelectionBackColor = Color.White;

            if (string.IsNullOrEmpty(word))
                return;

            int s_start = myRtb.SelectionStart, startIndex = 0, index;

            word = word.ToLower();

            // Both the text and the term are lowercased, so matching ignores case, and each search
            // resumes after the previous match, so matches never overlap: for text "Abc abc" and
            // term "AB", matches are found at 0 and 4, then the search from 6 returns -1 and the
            // loop ends.
            while ((index = myRtb.Text.ToLower().IndexOf(word, startIndex)) != -1)
            {
                myRtb.Select(index, word.Length);
                myRtb.SelectionBackColor = color;
                startIndex = index + word.Length;
            }

            myRtb.SelectionStart = s_start;
            myRtb.SelectionLength = 0;

            myRtb.SelectionColor = Color.Black;
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                HighlightText(this.rtbValues, this.txtSearch.Text, Color.GreenYellow);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        public void Initialize(Field field, FieldProcessingData data)
        {
            RecognitionResult result = data.ExportedResult;

            this.Initialize(field, result);
        }

        public void Initialize(Field field, RecognitionResult dataExportedResult)
        {
            this.rtbValues.Text = "";

            if (dataExportedResult != null)
            {
                // An internal value takes precedence over the plain text; with no result at all
                // the box stays empty.
                if (dataExportedResult.InternalValue != null)
                {
                    this.rtbValues.Text = dataExportedResult.InternalValue.ToString();
                }
                else
                {
                     this.rtbValues.Text = dataExportedResult.Text;
                }
            }
        }

        public string CellValue
        {
            get
            {
                List<string> list = new List<string>();

                // An empty box gives an empty string without calling GetTextFromSynonyms.
                if (this.rtbValues.Lines.Any())
                {
                    foreach (var text in this.rtbValues.Lines)
                    {
                        list.Add(text);
                    }

                    return list.GetTextFromSynonyms();
                }
                else return "";
            }
        }

        internal void AddText(string text)
        {
            if (string.IsNullOrEmpty(text)) return;

            // A line break is added only between existing non-empty text and the new text, so
            // adding "b" to "a" gives two lines, "a" and "b", while adding "b" to an empty box
            // gives just "b"; null or empty input changes nothing.
            if (!this.rtbValues.Text.EndsWith(Environment.NewLine) && !this.rtbValues.Text.EndsWith("\n") && !string.IsNullOrEmpty(this.rtbValues.Text))
            {
                this.rtbValues.Text += Environment.NewLine;
            }
            this.rtbValues.Text += text;

            // Moving the caret to the end and scrolling to it keeps the newest line in view.
            this.rtbValues.SelectionStart = this.rtbValues.Text.Length;
            this.rtbValues.ScrollToCaret();
        }
    }
}
