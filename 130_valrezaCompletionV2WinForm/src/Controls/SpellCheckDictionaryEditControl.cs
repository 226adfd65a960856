/*
 * Lets the user browse, filter, add, change and delete spell-check dictionary entries. The
 * constructor loads the dictionary from ISpellCheckDictionaryService and fills the list box sorted
 * by word. Each button handler sends its change to the service, which writes the new dictionary
 * back into _dictionary through an out parameter. Reload then rebuilds the list from that
 * dictionary, keeping only words that contain the search text. Selecting a list item copies its
 * word into txtSpell, and the add and edit buttons read their word from that box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.CompletionV2.WinForm.Controls
{
    public partial class SpellCheckDictionaryEditControl : ControlBase
    {
        /// <summary>
        /// The dictionary shown; each WordList pair becomes an entry with Key as Id and Value as
        /// Word. Only the service calls replace it, and Reload does nothing while it is null.
        /// </summary>
        SpellCheckDictionaryObject _dictionary = null;
        ISpellCheckDictionaryService _service = null;

        /// <summary>
        /// Field initializers run before the constructor body, so Translate can already use this
        /// service when the constructor calls it.
        /// </summary>
        ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        public SpellCheckDictionaryEditControl()
        {
            InitializeComponent();
            Translate();
            _service = IoC_Kernel.Kernel.Instance.Get<ISpellCheckDictionaryService>();
            // The dictionary returned here is the starting state that Reload later rebuilds from
            // until a button handler replaces it.
            _dictionary = _service.UpdateSpellCheckDictionary();
            txtSearch.Text = "";
            var wordList = new List<SpellCheckDictionaryEntry>();
            foreach (var row in _dictionary.WordList)
            {
                wordList.Add(new SpellCheckDictionaryEntry(row.Key, row.Value));
            }
            // Ordering uses the default string comparer on Word, so the list is alphabetical no
            // matter which order WordList enumerates in.
            var sortedObj = wordList.OrderBy(sort => sort.Word);
            foreach (var entry in sortedObj)
            {
                lstSpellCheckDictionary.Items.Add(entry);
            }
        }

        /// <summary>
        /// Clears the list and refills it from _dictionary, without asking the service again. If
        /// _dictionary is null, the current items are left in place.
        /// </summary>
        public void Reload()
        {
            if (_dictionary != null)
            {
                lstSpellCheckDictionary.Items.Clear();
                var wordList = new List<SpellCheckDictionaryEntry>();
                foreach (var row in _dictionary.WordList)
                {
                    wordList.Add(new SpellCheckDictionaryEntry(row.Key, row.Value));
                }
                var sortedObj = wordList.OrderBy(sort => sort.Word);
                // The filter lowercases both the word and the search text, so searching "HAUS"
                // keeps "Hausnummer" and "Rathaus".
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    var searchedObj = sortedObj.Where(sort => sort.Word.ToLower().Contains(txtSearch.Text.ToLower())).OrderBy(sort => sort.Word);
                    foreach (var entry in searchedObj)
                    {
                        lstSpellCheckDictionary.Items.Add(entry);
                    }
                }
                else
                {
                    foreach (var entry in sortedObj)
                    {
                        lstSpellCheckDictionary.Items.Add(entry);
                    }
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtSpell.Text))
            {
                // The out argument replaces _dictionary with the service's updated copy before
                // Reload redraws the list.
                _service.InsertWord(txtSpell.Text, out _dictionary);
                Reload();
            }
            else
            {
                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Wort_ins_Textfeld_eintragen), translationService.Translate(TranslationKeys.Unvollständige_Eingabe), MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Editing needs both a non-empty txtSpell and a selected item, and each missing input
            // shows its own message.
            if (!string.IsNullOrEmpty(txtSpell.Text))
            {
                if (lstSpellCheckDictionary.SelectedItem != null)
                {
                    var entry = (SpellCheckDictionaryEntry)lstSpellCheckDictionary.SelectedItem;
                    // The id comes from the selected list item, so the word typed in txtSpell
                    // replaces the word stored under that id.
                    _service.UpdateWord(entry.Id, txtSpell.Text, out _dictionary);
                    Reload();
                }
                else
                {
                    MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Eintrag_zuerst_wählen), translationService.Translate(TranslationKeys.Unvollständige_Eingabe), MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            else
            {
                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Eintrag_löschen_Info), translationService.Translate(TranslationKeys.Unvollständige_Eingabe), MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Deleting needs only a selection; whatever is in txtSpell is ignored.
            if (lstSpellCheckDictionary.SelectedItem != null)
            {
                var entry = (SpellCheckDictionaryEntry)lstSpellCheckDictionary.SelectedItem;
                _service.DeleteWord(entry.Id, out _dictionary);
                Reload();
            }
            else
            {
                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Eintrag_zuerst_wählen), translationService.Translate(TranslationKeys.Unvollständige_Eingabe), MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// The cast holds because only SpellCheckDictionaryEntry objects are added to the list.
        /// With no selection the entry box is blanked.
        /// </summary>
        private void lstSpellCheckDictionary_SelectedIndexChanged(object sender, EventArgs e)
        {
            var entry = (SpellCheckDictionaryEntry)lstSpellCheckDictionary.SelectedItem;
            if (entry != null)
                txtSpell.Text = entry.Word;
            else
                txtSpell.Text = "";
        }

        /// <summary>
        /// Every change to the search text rebuilds the filtered list from the cached dictionary.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            Reload();
        }

        private void Translate()
        {
            translationService.Translate(lblSuche);
            translationService.Translate(lblEintrag);
            translationService.Translate(btnAdd);
            translationService.Translate(btnDelete);
            translationService.Translate(btnEdit);
        }
    }

    /// <summary>
    /// A list-box item pairing a dictionary id with its word. ToString returns Word, so the list
    /// shows the word itself.
    /// </summary>
    public class SpellCheckDictionaryEntry
    {
        public int Id { get; set; }
        public string Word { get; set; }

        public override string ToString()
        {
            return Word;
        }

        public SpellCheckDictionaryEntry(int id, string word)
        {
            Id = id;
            Word = word;
        }
    }
}
