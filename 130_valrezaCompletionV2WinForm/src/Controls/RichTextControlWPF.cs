/*
 * Hosts a WPF RichTextBox inside a WinForms control and adds spell checking, auto-correction,
 * word-under-pointer notification and RTF load and save around it. The constructor wires the box's
 * events. When a space is typed after a word, _txt_TextChanged finds that word, runs it through
 * the auto-correction service, rewrites the whole Text and moves the caret forward again. A hidden
 * TextBox, spellCheckerBox, only supplies spelling suggestions for single words and is given the
 * same custom dictionary as the visible box. The context menu is rebuilt on every opening from the
 * spelling error at the caret, fixed edit commands and any CustomMenuItems callbacks.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Core.IServices.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Validation.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Markup;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Overrides Text from ControlBase, so reading or writing Text goes through the flow document
    /// of the WPF box.
    /// </summary>
    public class RichTextControlWPF : ControlBase
    {
        /// <summary>
        /// Characters stripped from the end of a word before it is reported or compared.
        /// GetWordAtTextPointer reads this array, while GetWordBeforeTextPointer builds its own
        /// copy of the same characters. Because the array is public and static, changing its
        /// contents affects every instance.
        /// </summary>
        public static char[] _trimCharArr = " !|.:,;<>*+~#'\\?=)(/&%$§}][{".ToCharArray();
        private static readonly ILog _log = LogManager.GetLogger(typeof(RichTextControlWPF));
        private System.Windows.Controls.RichTextBox _txt;
        private readonly IAutoCorrectionService _autoCorrect;
        /// <summary>
        /// Becomes true only after the constructor has loaded the custom dictionary. While it is
        /// false, dictionary-changed events are ignored. AddWordToDictionary clears it during its
        /// own insert and restores it in finally.
        /// </summary>
        private bool reLoadDictionaryOnEvent = false;
        private System.Windows.Controls.ContextMenu _menu = new System.Windows.Controls.ContextMenu();
        /// <summary>
        /// Culture given to the rich box, the context menu and every menu item. The WPF spell
        /// checker picks its dictionary from the element's Language.
        /// </summary>
        public XmlLanguage language = XmlLanguage.GetLanguage("de-DE");

        /// <summary>
        /// Never added to the visual tree. Only GetSuggestions uses it: it puts one word into the
        /// box and asks for the spelling error at that word's last character.
        /// </summary>
        private System.Windows.Controls.TextBox spellCheckerBox = new System.Windows.Controls.TextBox();
        /// <summary>
        /// Cleared by _txt_TextChanged while it writes corrected text through Text, so the setter
        /// does not run a second, full auto-correction pass over that text.
        /// </summary>
        private bool _autoCorrectOnChange = true;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Callbacks run at the end of each context menu build. Each receives the menu and can
        /// append items after the built-in ones. Null means there are none.
        /// </summary>
        public List<AddMenuItemToContextMenu> CustomMenuItems { get; set; }

        /// <summary>
        /// Builds the WPF box, its host and its handlers. Only in the learning tool process does it
        /// then load the custom dictionary and subscribe to its change event. A failure in that
        /// part is logged as fatal, and the control keeps working without the custom dictionary.
        /// </summary>
        public RichTextControlWPF()
        {
            InitializeComponent();

            // DebugTools.IsVisualStudio gates every container lookup. When it is true,
            // translationService and _autoCorrect stay null.
            if (!DebugTools.IsVisualStudio)
            {
                translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            }
            _txt = new System.Windows.Controls.RichTextBox();
            _txt.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // The WinForms host carries the WPF box and fills this control. OverrideCmdKey below
            // is passed on to it.
            _host = new KeyPreviewEnabledElementHost();
            _host.Child = _txt;
            this._host.Dock = DockStyle.Fill;
            // The hidden suggestion box gets the same spell-check settings as _txt, so its
            // suggestions come from the same rules that underline words in the visible box.
            SpellCheck.SetIsEnabled(spellCheckerBox, true);
            SpellCheck.SetSpellingReform(spellCheckerBox, SpellingReform.PreAndPostreform);

            this.Controls.Add(this._host);

            _txt.Language = language;
            _menu.Language = language;
            _txt.ContextMenu = _menu;
            if (!DebugTools.IsVisualStudio)
            {
                _autoCorrect = IoC_Kernel.Kernel.Instance.Get<IAutoCorrectionService>();

            }


            // All handlers are attached before the dictionary block, so the early return there
            // does not skip them.
            _txt.ContextMenuOpening += new ContextMenuEventHandler(_txt_ContextMenuOpening);
            _txt.KeyDown += new System.Windows.Input.KeyEventHandler(_txt_KeyDown);
            _txt.KeyUp += new System.Windows.Input.KeyEventHandler(_txt_KeyUp);
            _txt.MouseWheel += _txt_MouseWheel;
            _txt.TextChanged += _txt_TextChanged;
            _txt.MouseMove += _txt_MouseMove;
            _txt.SelectionChanged += _txt_SelectionChanged;


            SpellCheck.SetIsEnabled(_txt, true);
            SpellCheck.SetSpellingReform(_txt, SpellingReform.PreAndPostreform);

            // Outside the learning tool the constructor returns before this point's lookups.
            // reLoadDictionaryOnEvent then stays false and no dictionary-change handler is
            // attached.
            if (!DebugTools.IsVisualStudio)
            {
                try
                {
                    // dictionary is only needed for learningtool
                    if (Process.GetCurrentProcess().ProcessName.ToLower() != "learningtool")
                    {
                        return;
                    }


                    ISpellCheckDictionaryService isSpellCheckDictSrv = IoC_Kernel.Kernel.Instance.Get<ISpellCheckDictionaryService>();

                    // UpdateSpellCheckDictionary yields the current dictionary. When LexPath is
                    // set, that file is added as a custom dictionary to both the visible and the
                    // hidden box, so underlining and suggestions agree.
                    SpellCheckDictionaryObject dict = isSpellCheckDictSrv.UpdateSpellCheckDictionary();
                    if (dict.LexPath != null)
                    {
                        SpellCheck.GetCustomDictionaries(_txt).Add(new Uri(dict.LexPath));
                        SpellCheck.GetCustomDictionaries(spellCheckerBox).Add(new Uri(dict.LexPath));
                    }
                    reLoadDictionaryOnEvent = true;

                    // From here on, every change in the dictionary provider reloads the custom
                    // dictionaries of both boxes.
                    isSpellCheckDictSrv.GetDictionaryProvider().SpellCeckDictionaryChanged += RichTextControlWPF_SpellCeckDictionaryChanged;

                }
                catch (Exception ex)
                {
                    // dont crash, error is logged anyway
                    _log.Fatal(ex);

                }
            }
        }

        /// <summary>
        /// Reports the word around the caret whenever the caret or selection moves. OnWordSelected
        /// drops repeats.
        /// </summary>
        private void _txt_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var trimmed = "";
            var word = GetWordAtCaretPosition(out trimmed);
            OnWordSelected(word, trimmed);
        }

        /// <summary>
        /// Looks up the word under the mouse pointer, but only while the control has focus. A null
        /// pointer from GetPositionFromPoint is skipped.
        /// </summary>
        private void _txt_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!ContainsFocus) return;
            System.Windows.Point position = e.GetPosition(_txt);
            TextPointer ptr = _txt.GetPositionFromPoint(position, true);
            if (ptr != null)
            {
                var nottrimmed = "";
                var word = GetWordAtTextPointer(ptr, out nottrimmed);
                OnWordSelected(word, nottrimmed);
            }
        }

        /// <summary>
        /// Raises WordSelected only when the trimmed word differs from the last one raised, so
        /// moving within one word fires once. The caret and mouse paths share _lastSelectedText. A
        /// word reported by one path is therefore not reported again by the other until a different
        /// word comes between.
        /// </summary>
        private void OnWordSelected(string text, string notTrimmed)
        {
            if (text != _lastSelectedText)
            {
                _lastSelectedText = text;
                WordSelected?.Invoke(this, new WordSelectedEventHandlerArgs() { Text = text, TextNotTrimmed = notTrimmed });
            }
        }

        public event WordSelectedEventHandler WordSelected;

        /// <summary>
        /// Ctrl plus the wheel zooms. A standard notch delta of 120 changes the font size by 120 /
        /// 500 = 0.24. The event is marked handled so that the box does not also scroll.
        /// </summary>
        private void _txt_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (_strgPressed)
            {
                _txt.FontSize = _txt.FontSize + (e.Delta / 500.0);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only the left Ctrl key is tracked: KeyDown sets _strgPressed and this clears it once
        /// left Ctrl is up. The right Ctrl key therefore does not enable zoom.
        /// </summary>
        private void _txt_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.KeyboardDevice.IsKeyUp(Key.LeftCtrl))
            {
                _strgPressed = false;
            }
        }

        private void _txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl))
            {
                _strgPressed = true;
            }
        }

        /// <summary>
        /// Replaces the custom dictionary of both boxes with the new lex path, or leaves both
        /// without one when the path is empty. Ignored while reLoadDictionaryOnEvent is false,
        /// which covers instances outside the learning tool and the span of AddWordToDictionary.
        /// </summary>
        private void RichTextControlWPF_SpellCeckDictionaryChanged(object sender, SpellCeckDictionaryChangedEventArgs e)
        {
            if (reLoadDictionaryOnEvent)
            {
                SpellCheck.GetCustomDictionaries(_txt).Clear();
                SpellCheck.GetCustomDictionaries(spellCheckerBox).Clear();
                if (!string.IsNullOrEmpty(e.lexPath))
                {
                    SpellCheck.GetCustomDictionaries(_txt).Add(new Uri(e.lexPath));
                    SpellCheck.GetCustomDictionaries(spellCheckerBox).Add(new Uri(e.lexPath));
                }

            }
        }

        /// <summary>
        /// Rebuilds the menu from scratch on every opening: spelling and dictionary items first,
        /// then cut, copy, paste and select all. Each command item targets _txt, so the command
        /// acts on the rich box even though the menu is a separate element.
        /// </summary>
        private void _txt_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            _menu.Items.Clear();
            bool isError = false;
            AddSpellingToContextMenu(GetSpellingSuggestions(out isError), isError);


            // Each item gets the control's Language and a translated header with a German fallback
            // text.
            var cutT = new System.Windows.Controls.MenuItem();
            cutT.Language = this.language;
            cutT.Command = System.Windows.Input.ApplicationCommands.Cut;
            cutT.Header = translationService.Translate(TranslationKeys.Ausschneiden, "Ausschneiden");
            cutT.CommandTarget = _txt;
            _menu.Items.Add(cutT);


            cutT = new System.Windows.Controls.MenuItem();
            cutT.Language = this.language;
            cutT.Command = System.Windows.Input.ApplicationCommands.Copy;
            cutT.Header = translationService.Translate(TranslationKeys.Kopieren, "Kopieren");
            cutT.CommandTarget = _txt;
            _menu.Items.Add(cutT);

            cutT = new System.Windows.Controls.MenuItem();
            cutT.Language = this.language;
            cutT.Command = System.Windows.Input.ApplicationCommands.Paste;
            cutT.Header = translationService.Translate(TranslationKeys.Einfügen, "Einfügen");
            cutT.CommandTarget = _txt;
            _menu.Items.Add(cutT);

            cutT = new System.Windows.Controls.MenuItem();
            cutT.Language = this.language;
            cutT.Command = System.Windows.Input.ApplicationCommands.SelectAll;
            cutT.Header = translationService.Translate(TranslationKeys.Alles_auswaehlen, "Alles auswählen");
            cutT.CommandTarget = _txt;
            _menu.Items.Add(cutT);


        }


        /// <summary>
        /// Opens the spell-check dictionary editor as a modal dialog.
        /// </summary>
        private void item_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var os = new frmSpellCheckDictionaryEdit();
            os.ShowDialog();

        }




        /// <summary>
        /// Adds items in this order: a separator; the suggestions with a separator after them;
        /// ignore and add-to-dictionary when there is an error at the caret; edit dictionary; add
        /// to auto-correction when the caret is in a word; edit auto-correction; a separator; then
        /// the items from CustomMenuItems.
        /// </summary>
        private void AddSpellingToContextMenu(IList<System.Windows.Controls.MenuItem> spelling, bool spellingErrorOccured)
        {
            _menu.Items.Add(new System.Windows.Controls.Separator());
            // ADD DEFAULT SPELLCHECKER RECOMMENDATION

            string text = "";


            string word;
            if (spelling.Count > 0)
            {
                foreach (var item in spelling)
                {
                    _menu.Items.Add(item);
                }
                _menu.Items.Add(new System.Windows.Controls.Separator());
            }

            word = "";

            // EditingCommands.IgnoreSpellingError on the box makes it stop marking every
            // occurrence of that word.
            if (spellingErrorOccured)
            {
                var ignoreMenuItem = new System.Windows.Controls.MenuItem();
                ignoreMenuItem.Language = this.language;
                ignoreMenuItem.Header = translationService.Translate(TranslationKeys.Alle_ignorieren, "Alle ignorieren");
                ignoreMenuItem.Command = System.Windows.Documents.EditingCommands.IgnoreSpellingError;
                ignoreMenuItem.CommandTarget = _txt;

                _menu.Items.Add(ignoreMenuItem);
            }
            // ADD USER DICTIONARY SIGNS

            if (spellingErrorOccured)
            {
                //Hide this item when the word is found in the custom dictionary
                var addToDictionaryMenu = new System.Windows.Controls.MenuItem();
                addToDictionaryMenu.Language = this.language;
                addToDictionaryMenu.Header = translationService.Translate(TranslationKeys.Zum_Wörterbuch_hinzufügen, "zum Wörterbuch hinzufügen");
                // The word at the caret is stored as the item's CommandParameter and read back in
                // addToCustomDictionary_Click. The item is left out when the dictionary word list
                // already holds the word.
                word = GetWordAtCaretPosition(out text);
                addToDictionaryMenu.CommandParameter = word;
                addToDictionaryMenu.Click += addToCustomDictionary_Click;

                if (!DictionaryContainsWord(word))
                    _menu.Items.Add(addToDictionaryMenu);

            }

            // Show Spelleditor
            var answereditMenu = new System.Windows.Controls.MenuItem();
            answereditMenu.Language = this.language;
            answereditMenu.Header = translationService.Translate(TranslationKeys.Wörterbuch_bearbeiten, "Wörterbuch bearbeiten");
            answereditMenu.Click += item_Click;

            _menu.Items.Add(answereditMenu);



            var autoCorrectAdd = new System.Windows.Controls.MenuItem();
            autoCorrectAdd.Language = this.language;
            autoCorrectAdd.Header = translationService.Translate(TranslationKeys.Zur_AutoKorrektur_hinzufügen, "zur AutoKorrektur hinzufügen");

            // Read again here because the add-to-dictionary branch only sets word when there is an
            // error. An empty word hides the add-to-auto-correction item.
            word = GetWordAtCaretPosition(out text);
            autoCorrectAdd.CommandParameter = word;
            autoCorrectAdd.Click += autoCorrectAdd_Click;

            if (!string.IsNullOrEmpty(word))
                _menu.Items.Add(autoCorrectAdd);

            var autoCorrectionEditMenu = new System.Windows.Controls.MenuItem();
            autoCorrectionEditMenu.Language = this.language;
            autoCorrectionEditMenu.Header = translationService.Translate(TranslationKeys.AutoKorrektur_bearbeiten, "AutoKorrektur bearbeiten");
            autoCorrectionEditMenu.Click += autoCorrection_Click;

            _menu.Items.Add(autoCorrectionEditMenu);
            _menu.Items.Add(new System.Windows.Controls.Separator());

            if (CustomMenuItems != null)
            {
                foreach (AddMenuItemToContextMenu action in CustomMenuItems)
                {
                    action(_menu);
                }
            }

        }

        /// <summary>
        /// Opens the auto-correction editor filled with the word captured when the menu was built,
        /// not the word at the caret at click time.
        /// </summary>
        private void autoCorrectAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var word = (string)((System.Windows.Controls.MenuItem)sender).CommandParameter;
            var os = new frmAutoCorrectionEdit(word);
            os.ShowDialog();
        }

        private void autoCorrection_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var os = new frmAutoCorrectionEdit();
            os.ShowDialog();
        }

        /// <summary>
        /// Casts sender to MenuItem and its CommandParameter to string. It must only be attached to
        /// menu items that carry the word as a string parameter.
        /// </summary>
        public void addToCustomDictionary_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var word = (string)((System.Windows.Controls.MenuItem)sender).CommandParameter;
            AddWordToDictionary(word);
        }
        /// <summary>
        /// Inserts the word through the dictionary service and reloads the custom dictionary of
        /// _txt from the returned lex path. A null or empty word does nothing. Any exception shows
        /// a translated error message box instead of propagating, and finally restores
        /// reLoadDictionaryOnEvent even on failure.
        /// </summary>
        public void AddWordToDictionary(string word)
        {
            try
            {
                // renders highlight on flicker
                reLoadDictionaryOnEvent = false;
                if (!string.IsNullOrEmpty(word))
                {
                    ISpellCheckDictionaryService isSpellCheckDictSrv = IoC_Kernel.Kernel.Instance.Get<ISpellCheckDictionaryService>();
                    SpellCheckDictionaryObject dict;
                    isSpellCheckDictSrv.InsertWord(word, out dict);

                    // Clearing the entry and adding the returned Uri again makes the visible box
                    // use the updated word list.
                    SpellCheck.GetCustomDictionaries(_txt).Clear();
                    if (dict != null && dict.LexPath != null)
                        SpellCheck.GetCustomDictionaries(_txt).Add(new Uri(dict.LexPath));
                }
            }
            catch
            {

                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Wörterbuch_anpassen_Fehler, "Das Wörterbuch konnte nicht angepasst werden."), translationService.Translate(TranslationKeys.Fehler, "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                reLoadDictionaryOnEvent = true;
            }
        }

        #region Helper


        /// <summary>
        /// Delegates to GetWordAtTextPointer at the caret. notTrimmed receives the raw word,
        /// including trailing punctuation.
        /// </summary>
        public string GetWordAtCaretPosition(out string notTrimmed)
        {
            TextPointer start = _txt.CaretPosition;
            notTrimmed = "";
            return GetWordAtTextPointer(start, out notTrimmed);

        }
        /// <summary>
        /// Finds the last word in the text run before the pointer, that is, the word just finished
        /// by typing a space. caret receives the run length before the pointer, index the word's
        /// position within that run, and spaceFound whether the run ends with a space. Example: the
        /// run "Hallo welt. " gives index 1, word "welt", caret 12 and spaceFound true. An empty
        /// run leaves index at -1 and returns an empty word.
        /// </summary>
        private static string GetWordBeforeTextPointer(TextPointer start, out int index, out int caret, out bool spaceFound)
        {

            var word = "";

            var textInRun = start.GetTextInRun(LogicalDirection.Backward);
            caret = textInRun.Length;
            spaceFound = false;
            if (textInRun.EndsWith(" "))
                spaceFound = true;
            var punctuation = " !|.:,;<>*+~#'\\?=)(/&%$§}][{".ToCharArray();
            index = -1;
            if (!string.IsNullOrEmpty(textInRun))
            {
                // The split uses StringSplitOptions.None, so a trailing space gives an empty last
                // entry. The index skips that entry and points at the word before it, because
                // DoAutoCorrection splits the full text the same way. Example: "ab cd " gives
                // ["ab","cd",""], index 1.
                var wordsInRun = textInRun.Split(new string[] { " ", Environment.NewLine }, StringSplitOptions.None);
                var lastIndex = wordsInRun.Length - 1;
                if (spaceFound && lastIndex > 0)
                    lastIndex--;
                if (wordsInRun.Length > 0)
                {
                    // With a trailing space the last entry is empty, so the entry before it is
                    // taken as the word.
                    word = wordsInRun[lastIndex].TrimEnd(punctuation);

                }

                index = lastIndex;
            }
            // An empty word makes DoAutoCorrectionBeforeCaretPosition skip correction.
            if (word == "")
                return string.Empty;
            return word.Trim();
        }
        /// <summary>
        /// Joins the part of the word before the pointer with the part after it, each taken from
        /// the pointer's own text run. A side whose text touches the pointer with a space
        /// contributes nothing. Only trailing punctuation is trimmed from each part. Example: with
        /// "Wör" before and "ter, und" after, wordAfter is "ter", the result is "Wörter" and
        /// completeNotTrimmed is "Wörter,".
        /// </summary>
        private static string GetWordAtTextPointer(TextPointer start, out string completeNotTrimmed)
        {
            var charsPunctuation = _trimCharArr;
            var wordBefore = "";
            var wordAfter = "";

            var textInRunBefore = start.GetTextInRun(LogicalDirection.Backward);
            var textInRunAfter = start.GetTextInRun(LogicalDirection.Forward);
            completeNotTrimmed = "";
            if (!string.IsNullOrEmpty(textInRunBefore))
            {
                if (!textInRunBefore.EndsWith(" "))
                {
                    var wordsInRunBefore = textInRunBefore.Split(new string[] { " ", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    if (wordsInRunBefore.Length > 0)
                    {
                        var lastwordBefore = wordsInRunBefore[wordsInRunBefore.Length - 1];
                        completeNotTrimmed = lastwordBefore;
                        wordBefore = lastwordBefore.TrimEnd(charsPunctuation);
                    }


                }
            }
            if (!string.IsNullOrEmpty(textInRunAfter))
            {
                if (!textInRunAfter.StartsWith(" "))
                {
                    var wordsInRunAfter = textInRunAfter.Split(new string[] { " ", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    if (wordsInRunAfter.Length > 0)
                    {
                        var firstWordAfter = wordsInRunAfter[0];
                        completeNotTrimmed = completeNotTrimmed + firstWordAfter;
                        wordAfter = firstWordAfter.TrimEnd(charsPunctuation);
                    }


                }
            }
            completeNotTrimmed.Trim();
            // The branches amount to concatenating the two parts, with an empty result when both
            // are empty.
            if (wordBefore == "" && wordAfter == "")
                return string.Empty;
            else if (wordBefore == "" && wordAfter != "")
                return wordAfter.Trim();
            else if (wordBefore != "" && wordAfter == "")
                return wordBefore.Trim();
            else return (wordBefore + wordAfter).Trim();
        }
        /// <summary>
        /// Fetches the dictionary anew on each call and checks whether the values of its WordList
        /// contain the word. The comparison is exact and case-sensitive.
        /// </summary>
        private bool DictionaryContainsWord(string word)
        {
            SpellCheckDictionaryObject dict = IoC_Kernel.Kernel.Instance.Get<ISpellCheckDictionaryService>().UpdateSpellCheckDictionary();

            if (dict.WordList != null && dict.WordList.Count > 0)
            {
                if (dict.WordList.ContainsValue(word))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Uses the box's own spelling error at the caret. Each suggestion becomes a bold item that
        /// runs CorrectSpellingError with the suggestion as parameter, which replaces the
        /// misspelled word. spellingErrorOccured is true even when the error offers no suggestions.
        /// </summary>
        private IList<System.Windows.Controls.MenuItem> GetSpellingSuggestions(out bool spellingErrorOccured)
        {
            var suggestions = new List<System.Windows.Controls.MenuItem>();
            var caretPos = _txt.CaretPosition;
            SpellingError error = _txt.GetSpellingError(caretPos);
            spellingErrorOccured = false;
            if (error != null)
            {
                spellingErrorOccured = true;
                foreach (var suggestion in error.Suggestions)
                {
                    var suggestionItem = new System.Windows.Controls.MenuItem();
                    suggestionItem.Language = this.language;
                    suggestionItem.Header = suggestion;
                    suggestionItem.FontWeight = System.Windows.FontWeights.Bold;
                    suggestionItem.Command = System.Windows.Documents.EditingCommands.CorrectSpellingError;
                    suggestionItem.CommandParameter = suggestion;
                    suggestionItem.CommandTarget = _txt;

                    suggestions.Add(suggestionItem);
                }
            }
            return suggestions;
        }

        /// <summary>
        /// Builds cut, copy and paste items that carry only their commands, with no header,
        /// language or command target.
        /// </summary>
        private IList<System.Windows.Controls.MenuItem> GetStandardCommands()
        {
            var items = new List<System.Windows.Controls.MenuItem>();
            System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem();
            item.Command = ApplicationCommands.Cut;
            items.Add(item);
            item = new System.Windows.Controls.MenuItem();
            item.Command = ApplicationCommands.Copy;
            items.Add(item);
            item = new System.Windows.Controls.MenuItem();
            item.Command = ApplicationCommands.Paste;
            items.Add(item);
            return items;
        }


        #endregion


        /// <summary>
        /// The getter returns the plain text of the whole document. TextRange.Text ends each
        /// paragraph with a newline, so a single paragraph reads back with a trailing
        /// Environment.NewLine. The setter replaces all blocks with one paragraph holding one run,
        /// which drops any formatting, including highlighting.
        /// </summary>
        public override string Text
        {
            get
            {
                TextRange tr = new TextRange(_txt.Document.ContentStart, _txt.Document.ContentEnd);
                return tr.Text;
            }
            set
            {
                try
                {
                    // Only the clear runs with _noEvent set. The finally resets it even if the
                    // clear throws.
                    _noEvent = true; _txt.Document.Blocks.Clear();
                }
                finally
                {
                    _noEvent = false;
                }
                // A full auto-correction pass runs unless it is disabled or _txt_TextChanged is
                // the caller, which clears _autoCorrectOnChange first.
                if (!DisableAutoCorrection && _autoCorrectOnChange)
                {
                    var str = DoAutoCorrection(value);
                    _txt.Document.Blocks.Add(new Paragraph(new Run(str)));
                }
                else
                {
                    _txt.Document.Blocks.Add(new Paragraph(new Run(value)));
                }
            }
        }

        /// <summary>
        /// Replaces the whole content with RTF. SelectAll makes Selection.Load overwrite
        /// everything. The string is turned into bytes with Encoding.Default before it is loaded.
        /// </summary>
        public void SetRTFText(string text)
        {
            _txt.SelectAll();
            using (MemoryStream ms = new MemoryStream(Encoding.Default.GetBytes(text)))
            {
                ms.Position = 0;
                _txt.Selection.Load(ms, DataFormats.Rtf);
            }
        }

        /// <summary>
        /// Returns the RTF of the whole document as a string. StreamReader decodes with UTF-8
        /// unless the stream starts with a byte order mark.
        /// </summary>
        public string GetRTFText()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Saves the whole document, independent of the current selection.
                new TextRange(_txt.Document.ContentStart, _txt.Document.ContentEnd).Save(ms, DataFormats.Rtf);
                ms.Position = 0;

                using (StreamReader sr = new StreamReader(ms))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Raised from _txt_TextChanged after any auto-correction, with this control as sender and
        /// the WPF event arguments passed through.
        /// </summary>
        public event System.Windows.Controls.TextChangedEventHandler TextChanged;

        /// <summary>
        /// On each change, unless correction is disabled, looks for a word that a space has just
        /// finished before the caret and auto-corrects it. If corrected text comes back, it is
        /// written through Text, and the caret is then moved forward by moves insertion positions,
        /// stopping at the document end. Example: typing "dasist " when the correction yields "das
        /// ist" gives moves = 7 + 1 = 8.
        /// </summary>
        private void _txt_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!DisableAutoCorrection)
            {
                try
                {
                    _autoCorrectOnChange = false;
                    int moves = 0;
                    var str = DoAutoCorrectionBeforeCaretPosition(out moves);
                    if (!string.IsNullOrEmpty(str))
                    {
                        Text = str;
                        try
                        {
                            for (int i = 0; i < moves; i++)
                            {
                                TextPointer caretPosition = _txt.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward);
                                if (caretPosition != null)
                                {
                                    _txt.CaretPosition = caretPosition;
                                }
                                else
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }
                finally
                {
                    _autoCorrectOnChange = true;
                }
            }

            // Subscribers are not notified while _noEvent is set. Otherwise every change is
            // forwarded, including the rewrite caused by a correction.
            if (_noEvent) return;
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }




        /// <summary>
        /// Walks the document's positions from start to end. In each text run it formats the first
        /// match of any given word with a yellow background, black text and bold, and then
        /// continues from the end of the formatted range. An empty list returns at once. The
        /// formatting stays until the content is replaced, for example through the Text setter.
        /// </summary>
        public void HighlightWords(List<string> matchedText)
        {
            if (!matchedText.Any()) return;

            // The words are escaped, so regex characters in them match literally. The match
            // ignores case.
            string searchString = "(" + string.Join("|", matchedText.Select(Regex.Escape)) + ")";
            var regex = new Regex(
                searchString,
                RegexOptions.IgnoreCase | RegexOptions.Compiled
            );

            for (var position = _txt.Document.ContentStart;
                 position != null &&
                 position.CompareTo(_txt.Document.ContentEnd) < 0;
                 position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) ==
                    TextPointerContext.Text)
                {
                    var match = regex.Match(position.GetTextInRun(LogicalDirection.Forward));
                    var range = new TextRange(position.GetPositionAtOffset(match.Index, LogicalDirection.Forward), position.GetPositionAtOffset(match.Index + match.Length, LogicalDirection.Backward));
                    range.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));
                    range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.Black));
                    range.ApplyPropertyValue(TextElement.FontWeightProperty, System.Windows.FontWeights.Bold);

                    position = range.End;
                }
            }
        }




        /// <summary>
        /// Returns the whole corrected text, or an empty string when no word before the caret is
        /// followed by a space. moves starts as the caret offset within its run and then gains the
        /// length change of the corrected word.
        /// </summary>
        private string DoAutoCorrectionBeforeCaretPosition(out int moves)
        {
            TextPointer start = _txt.CaretPosition;
            int index = 0;
            bool spaceFound = false;
            moves = 0;
            var word = GetWordBeforeTextPointer(start, out index, out moves, out spaceFound);
            // Correction happens only after a space. While a word is still being typed, spaceFound
            // is false and the text is left as it is.
            if (spaceFound && !string.IsNullOrEmpty(word))
            {
                int amountOfmoves = 0;
                // DoAutoCorrection corrects only when the entry at index in its word list of the
                // full text equals word. An index counted within the run that does not line up
                // with the full text therefore leaves the text unchanged.
                var changedStr = DoAutoCorrection(Text, word, index, out amountOfmoves);
                moves += amountOfmoves;
                return changedStr;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Full pass: passing an empty word to correct makes the main overload hand every word to
        /// AutoCorrectText.
        /// </summary>
        private string DoAutoCorrection(string fulltext)
        {
            int lengthDif = 0;
            return DoAutoCorrection(fulltext, string.Empty, 0, out lengthDif);
        }
        /// <returns> The Correctedtext </returns>
        private string DoAutoCorrection(string fulltext, string wordToCorrectAtCaret, int indexPosition, out int lengthDif)
        {
            if (string.IsNullOrEmpty(fulltext))
            {
                lengthDif = 0;
                return string.Empty;
            }

            if (fulltext.Contains("\t"))
                fulltext = fulltext.Replace("\t", "");

            #region string to dictionary
            Dictionary<string, List<string>> wordDictionary = new Dictionary<string, List<string>>();

            // Trailing separators are recorded so the full pass can trim and restore them. For "a
            // b \r\n", both wordEndsWithSpace and wordEndsWithNewline are true.
            var wordEndsWithSpace = fulltext.Replace(Environment.NewLine, "").EndsWith(" ");

            var wordEndsWithNewline = fulltext.EndsWith(Environment.NewLine);
            // The space split keeps empty entries, so double spaces and a trailing space become
            // empty words that keep word positions intact.
            var wordInfo = fulltext.Split(" ".ToCharArray());

            List<string> wordList = new List<string>();
            string[] split = new string[] { Environment.NewLine };
            StringSplitOptions splitOps = StringSplitOptions.None;
            string[] newLIneSplit = null;
            var nLCount = 0;
            var newlineCount = 0;
            // create index to remember where the newlines were!
            List<int> newLinesPosList = new List<int>();
            // newlineCount is the running index into wordList, and newLinesPosList records the
            // index of each word that a newline follows. Example: "ab cd\r\nef" gives wordList
            // ["ab","cd","ef"] and newLinesPosList [1], so the rejoin rebuilds "ab cd\r\nef".
            foreach (var word in wordInfo)
            {
                if (word.Contains(Environment.NewLine))
                {
                    newLIneSplit = word.Split(split, splitOps);
                    nLCount = 0;
                    foreach (var item in newLIneSplit)
                    {
                        nLCount++;
                        if (nLCount < newLIneSplit.Length)
                            newLinesPosList.Add(newlineCount);
                        newlineCount++;

                        wordList.Add(item);
                        // Each distinct word gets one entry. Empty words keep an empty list and
                        // are not sent to the spell checker.
                        if (!wordDictionary.ContainsKey(item))
                            wordDictionary.Add(item, new List<string>());



                        if (item.Length > 0)
                        {
                            wordDictionary[item].AddRange(GetSuggestions(item));
                        }
                    }

                }
                else
                {
                    wordList.Add(word);
                    newlineCount++;
                    if (!wordDictionary.ContainsKey(word))
                        wordDictionary.Add(word, new List<string>());

                    if (word.Length > 0)
                    {
                        wordDictionary[word].AddRange(GetSuggestions(word));
                    }
                }

            }
            #endregion

            lengthDif = 0;

            var outputString = new List<string>();
            // The rejoin below relies on the list returned by AutoCorrectText having the same
            // count and order as wordList, so that newLinesPosList puts the newlines back in the
            // right places.
            if (string.IsNullOrEmpty(wordToCorrectAtCaret))
                outputString = _autoCorrect.AutoCorrectText(wordList, wordDictionary);
            else
            {
                var outpuStr = string.Empty;
                // Corrects only when the entry at indexPosition still equals the expected word.
                // Otherwise the words come back unchanged, apart from the removed tabs.
                if (indexPosition < wordList.Count && wordList[indexPosition] == wordToCorrectAtCaret)
                    if (_autoCorrect.AutoCorrect(wordList[indexPosition], _autoCorrect.GetAutoCorrectionConfig(), GetSuggestions(wordList[indexPosition]), out outpuStr))
                    {
                        lengthDif = outpuStr.Length - wordList[indexPosition].Length;
                        wordList[indexPosition] = outpuStr;
                    }
                outputString = wordList;
            }



            var finalStr = "";
            // Rejoins with a newline after each position in newLinesPosList and a space elsewhere.
            // No separator follows the last word.
            for (int i = 0; i < outputString.Count; i++)
            {
                finalStr += outputString[i];
                if (i < outputString.Count - 1)
                {
                    if (newLinesPosList.Contains(i))
                        finalStr += Environment.NewLine;
                    else
                        finalStr += " ";
                }
            }

            // Only the full pass trims trailing spaces and newlines and then adds back one space
            // and one newline if the input ended with them, so several of either collapse to one.
            // In the single-word path the empty trailing entries already reproduce the trailing
            // spaces, for example "a  " rejoins to "a  ".
            if (string.IsNullOrEmpty(wordToCorrectAtCaret))
            {
                finalStr = finalStr.TrimEnd((Environment.NewLine + " ").ToCharArray());

                // append space and newline again
                if (wordEndsWithSpace)
                    finalStr += " ";
                if (wordEndsWithNewline)
                    finalStr += Environment.NewLine;
            }
            return finalStr;
        }

        /// <summary>
        /// Puts the word into the hidden box and asks for the spelling error at its last character.
        /// Returns that error's suggestions, or an empty list for an empty or correctly spelled
        /// word. The error is also kept in the error field.
        /// </summary>
        private List<string> GetSuggestions(string word)
        {
            spellCheckerBox.Text = word;
            if (word.Length > 0)
                error = spellCheckerBox.GetSpellingError(word.Length - 1);
            else
                error = null;

            if (error != null && error.Suggestions != null)
                return error.Suggestions.ToList();
            else
                return new List<string>();

        }


        /// <summary>
        /// The last spelling error found by GetSuggestions, which is the only method that sets it.
        /// </summary>
        private SpellingError error;
        private ITranslationService translationService;
        public bool DisableAutoCorrection { get; set; }

        private bool _strgPressed;
        public object InternalValue;
        private bool _noEvent;
        private string _lastSelectedText;
        private KeyPreviewEnabledElementHost _host;

        /// <summary>
        /// Write-only. The value is passed to the hosting element.
        /// </summary>
        public bool OverrideCmdKey
        {
            set
            {
                _host.OverrideCmdKey = value;
            }
        }


        /// <summary>
        /// Returns the plain text of the current selection, or an empty string when the box has no
        /// selection object.
        /// </summary>
        public string SelectedText
        {
            get
            {
                // RichTextBox gibt undefined return when empty
                if (_txt.Selection == null) return "";
                return _txt.Selection.Text;
            }
        }

        /// <summary>
        /// Reads and writes the inner box's size directly, so it also reflects zooming with Ctrl
        /// and the wheel.
        /// </summary>
        public double FontSize
        {
            get
            {
                return _txt.FontSize;
            }
            set
            {
                _txt.FontSize = value;
            }
        }

        /// <summary>
        /// Disposes the container when one is present, then the base control, which also disposes
        /// the element host added to Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while font-based autoscaling and the control's name are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RichTextControlWPF";
            this.ResumeLayout(false);
        }
    }
    /// <summary>
    /// Carries the word from OnWordSelected. Text has trailing punctuation removed and
    /// TextNotTrimmed keeps it, for example "Haus" and "Haus.".
    /// </summary>
    public class WordSelectedEventHandlerArgs
    {
        public string Text { get; set; }
        public string TextNotTrimmed { get; set; }
    }
}
