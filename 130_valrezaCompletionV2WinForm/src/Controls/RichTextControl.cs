/*
 * Hosts a Windows Forms RichTextBox, docked to fill the control, and exposes its text, selection
 * and change notifications through a ControlBase. The box's own TextChanged is adapted into a WPF
 * TextChangedEventArgs and sent through _txt_TextChanged. That handler raises the control's public
 * TextChanged unless the Text setter is writing (_noEvent). WordSelected fires only when the
 * reported word differs from the last one. Static helpers cut the word before or around a WPF
 * TextPointer by splitting run text on spaces and newlines and trimming trailing punctuation.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Presentation;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace valreza.CompletionV2.WinForm.Controls
{
    public class RichTextControl : ControlBase
    {
        /// <summary>
        /// Static, so one logger serves every instance; the constructor logs process-name lookup
        /// failures here.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RichTextControlWPF));
        private System.Windows.Forms.RichTextBox _txt;
        private System.Windows.Controls.SpellingError error;
        /// <summary>
        /// Starts as null, so the first word passed to OnWordSelected, even an empty string, counts
        /// as a change and raises WordSelected.
        /// </summary>
        private string _lastSelectedText;
        private System.ComponentModel.IContainer components = null;



        public List<AddMenuItemToContextMenu> CustomMenuItems { get; set; }










        #region Complex Wrapper-Methods

        public string SelectedText
        {
            get
            {
                // Returns the selected text; null comes back as an empty string.
                if (this._txt.SelectedText == null)
                {
                    return "";
                }
                else
                    return this._txt.SelectedText;
            }
        }
        #endregion

        #region Windows SpellChek


        bool reLoadDictionaryOnEvent = false;

        System.Windows.Controls.ContextMenu _menu = new System.Windows.Controls.ContextMenu();
        /// <summary>
        /// German culture; the constructor assigns it to _menu.
        /// </summary>
        public System.Windows.Markup.XmlLanguage language = System.Windows.Markup.XmlLanguage.GetLanguage("de-DE");
        private System.Windows.Controls.TextBox spellCheckerBox = new System.Windows.Controls.TextBox();
        /// <summary>
        /// Cleared while the correction block in _txt_TextChanged runs and restored in its finally.
        /// </summary>
        private bool _autoCorrectOnChange = true;

        #endregion

        #region EventHandler
        public RichTextControl()
        {
            InitializeComponent();

            _txt = new System.Windows.Forms.RichTextBox();
            _txt.Dock = DockStyle.Fill;
            this.Controls.Add(_txt);
            // Forms TextChanged only supplies EventArgs, so the lambda builds a WPF
            // TextChangedEventArgs (TextChangedEvent, UndoAction.None) to fit the handler and the
            // public event signature.
            _txt.TextChanged += (s, a) => _txt_TextChanged(s, new System.Windows.Controls.TextChangedEventArgs(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, System.Windows.Controls.UndoAction.None));
            this._menu.Language = language;

            // Outside Visual Studio the process name is read; any exception from that lookup is
            // logged as fatal rather than thrown, so construction still completes.
            if(!DebugTools.IsVisualStudio)
            {
                try
                {
                    if (Process.GetCurrentProcess().ProcessName.ToLower() != "learningtool")
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    _log.Fatal(e);
                }
            }
        }

        private void _txt_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var text = GetWordAtCaretPosition();
            OnWordSelected(text);
        }
        
        private void _txt_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Stores the word before raising, so a handler that reads state sees the new value; moving
        /// the caret twice inside "Haus" raises WordSelected once.
        /// </summary>
        private void OnWordSelected(string text)
        {
            if (text != _lastSelectedText)
            {
                this._lastSelectedText = text;
                if (WordSelected != null)
                    WordSelected(this, new WordSelectedEventHandlerArgs() {Text = text });
            }
        }

        public event WordSelectedEventHandler WordSelected;

        // returning to use numpad "+" and "-" zoom instead of wheel "+" and "-"
        private void _txt_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // While left Ctrl is held, the wheel event is marked handled so it does not reach the
            // box.
            if (_strgPressed)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Set by KeyDown and cleared by KeyUp; only the left Ctrl key is tracked, so right Ctrl
        /// never changes it.
        /// </summary>
        bool _strgPressed = false;
        /// <summary>
        /// True only while the Text setter assigns to the box.
        /// </summary>
        bool _noEvent = false;

        private void _txt_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tests keyboard state rather than e.Key, so releasing any key while left Ctrl is up
            // clears the flag.
            if (e.KeyboardDevice.IsKeyUp(System.Windows.Input.Key.LeftCtrl))
            {
                _strgPressed = false;
            }
        }

        private void _txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftCtrl))
            {
                _strgPressed = true;
            }
        }
        #endregion

        public string GetWordAtCaretPosition()
        {
            return "";
        }

        /// <summary>
        /// Reads the run text backward from the pointer; caret is its length and index is the piece
        /// count minus one, or -1 for empty text. Example: "Guten Tag," gives pieces "Guten" and
        /// "Tag,", so the result is "Tag", index 1, caret 10. Empty pieces are kept, so text ending
        /// in a space yields an empty last piece and an empty result, with spaceFound true.
        /// </summary>
        private static string GetWordBeforeTextPointer(System.Windows.Documents.TextPointer start, out int index, out int caret, out bool spaceFound)
        {
            string input = "";

            input = start.GetTextInRun(System.Windows.Documents.LogicalDirection.Backward);
            caret = input.Length;
            spaceFound = false;
            if (input.EndsWith(" ")) spaceFound = true;
            // Delimiters are trimmed only from the end, so a leading bracket stays: "(Haus" comes
            // back as "(Haus".
            char[] delimiters = " !|.:,;<>*+~#'\\?=)(/&%$§}][{".ToCharArray();


            index = -1;

            if (!string.IsNullOrEmpty(input))
            {
                string[] sentences = input.Split(new string[] { " ", Environment.NewLine }, StringSplitOptions.None);
                if (sentences.Length > 0)
                {
                    input = sentences[sentences.Length - 1].TrimEnd(delimiters);

                }
                index = sentences.Length - 1;
            }

            if (input == "")
                return string.Empty;
            else
                return input.Trim();
        }



        /// <summary>
        /// Joins the part of the word before the pointer with the part after it. Text before that
        /// ends in a space, or text after that starts with one, contributes nothing. Example:
        /// pointer in "Hau|s." gives "Hau" and "s." trimmed to "s", result "Haus".
        /// </summary>
        private static string GetWordAtTextPointer(System.Windows.Documents.TextPointer start)
        {

            string result1 = "";
            string result2 = "";
            string inputBefore = start.GetTextInRun(System.Windows.Documents.LogicalDirection.Backward);
            string inputAfter = start.GetTextInRun(System.Windows.Documents.LogicalDirection.Forward);



            char[] delimiters = " !|.:,;<>*+~#'\\?=)(/&%$§}][{".ToCharArray();

            if (!string.IsNullOrEmpty(inputBefore) && inputBefore.EndsWith(" ") == false)
            {
                // RemoveEmptyEntries drops the empty pieces that doubled spaces or trailing
                // newlines would leave.
                string[] sentences = inputBefore.Split(new string[] { " ", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                if (sentences.Length > 0)
                {
                    result1 = sentences[sentences.Length - 1].TrimEnd(delimiters);

                }
            }
            if (!string.IsNullOrEmpty(inputAfter) && inputAfter.StartsWith(" ") == false)
            {
                string[] sentences = inputAfter.Split(new string[] { " ", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                if (sentences.Length > 0)
                {
                    result2 = sentences[0].TrimEnd(delimiters);
                }
            }



            // An empty part adds nothing, so all four branches amount to concatenating the two
            // parts and trimming.
            if (result1 == "" && result2 == "")
                return string.Empty;
            else if (result1 == "" && result2 != "")
                return result2.Trim();
            else if (result1 != "" && result2 == "")
                return result1.Trim();
            else
                return (result1 + result2).Trim();
        }

        public override string Text
        {
            get
            {
                return _txt.Text;
            }
            // The finally resets _noEvent even if the assignment throws, so later user edits still
            // raise TextChanged.
            set
            {
                try
                {
                    _noEvent = true;
                    _txt.Text = value;
                }
                finally
                {
                    _noEvent = false;
                }
            }
        }

        public void SetRTFText(string text)
        {
            // Selects all text in the box before the bytes are prepared with Encoding.Default,
            // whose code page depends on the runtime.
            _txt.SelectAll();
            using (MemoryStream a = new MemoryStream(Encoding.Default.GetBytes(text)))
            {
                a.Position = 0;
            }

        }


        public string GetRTFText()
        {
            using (MemoryStream fs = new MemoryStream())
            {
            }

            // Returns the box's Text property, the same value as the Text getter.
            return _txt.Text;
        }

        public event TextChangedEventHandler TextChanged;
        private void _txt_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {


            // When correction is enabled, the finally restores _autoCorrectOnChange to true even
            // if the correction step throws.
            if (!this.DisableAutoCorrection)
            {
                // Disable reaction on text change for corretion
                try
                {
                    this._autoCorrectOnChange = false;

                    int erase = 0;
                }
                finally
                {
                    // reset disable flag for further events
                    this._autoCorrectOnChange = true;
                }


            }

            // Checked after the correction block, so correction still runs for Text assignments;
            // only the public event is suppressed.
            if (_noEvent) return;
            if (this.TextChanged != null)
            {
                this.TextChanged(this, e);
            }
        }


        /// <summary>
        /// Defaults to false, so correction runs unless a caller sets this.
        /// </summary>
        public bool DisableAutoCorrection { get; set; }

        internal void HighlightWords(List<string> matchedText)
        {
        }

        internal string GetWordAtCaretPosition(out string notTrimmed)
        {
            notTrimmed = "";
            return "";
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit dispose, not from a finalizer path,
            // before the base control cleans up.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases and scales the control by font size.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
