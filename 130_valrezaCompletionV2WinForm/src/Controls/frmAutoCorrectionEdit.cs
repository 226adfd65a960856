/*
 * Lists all word corrections sorted by word and lets the user add, change or delete them through
 * the autocorrection service. Selecting an entry copies its word and its correction into the two
 * text boxes, and the buttons then act on those boxes. After every change the service reloads its
 * corrections dictionary and the list is rebuilt from the service. The list therefore shows stored
 * data rather than local edits.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.Learning.Core.IServices.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Edits the word corrections of the autocorrection (word and what it is corrected to), as
    /// <see cref="frmSpellCheckDictionaryEdit"/> does for the dictionary. Opened with a word, the
    /// word stands ready to be added.
    /// </summary>
    public partial class frmAutoCorrectionEdit : Form
    {
        /// <summary>
        /// Resolved once when the form is created and used for every read and write.
        /// </summary>
        private readonly IAutoCorrectionService _service = IoC_Kernel.Kernel.Instance.Get<IAutoCorrectionService>();

        public frmAutoCorrectionEdit() : this(null)
        {
        }

        public frmAutoCorrectionEdit(string word)
        {
            InitializeComponent();
            Text = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.AutoKorrektur_bearbeiten, "AutoKorrektur bearbeiten");
            // A null word leaves the box empty; the correction box starts empty in both cases.
            txtWord.Text = word ?? "";
            Reload();
        }

        private void Reload()
        {
            lstCorrections.Items.Clear();
            // The items are the entry objects themselves, and the Format handler turns each into
            // "word -> correction" for display.
            foreach (var entry in _service.GetWordCorrections().OrderBy(x => x.Word))
                lstCorrections.Items.Add(entry);
        }

        private void Changed()
        {
            // The service's dictionary is reloaded first, so the changed corrections take effect
            // before the list is rebuilt.
            _service.LoadAutoCorrectionsDictionary();
            Reload();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Adding needs both a word and a correction; if either is empty, the click does
            // nothing.
            if (string.IsNullOrEmpty(txtWord.Text) || string.IsNullOrEmpty(txtCorrectTo.Text)) return;
            _service.InsertWordCorrection(txtWord.Text, txtCorrectTo.Text);
            Changed();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Editing needs a selected entry and a word, but unlike adding it accepts an empty
            // correction.
            if (!(lstCorrections.SelectedItem is AutoCorrectionEntry entry) || string.IsNullOrEmpty(txtWord.Text)) return;
            _service.UpdateWordCorrection(entry.Id, txtWord.Text, txtCorrectTo.Text);
            Changed();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Deleting acts on the selected entry's id, not on the text in the boxes.
            if (!(lstCorrections.SelectedItem is AutoCorrectionEntry entry)) return;
            _service.DeleteWordCorrection(entry.Id);
            Changed();
        }

        private void lstCorrections_SelectedIndexChanged(object sender, EventArgs e)
        {
            var entry = lstCorrections.SelectedItem as AutoCorrectionEntry;
            // With no selection, both boxes are cleared.
            txtWord.Text = entry?.Word ?? "";
            txtCorrectTo.Text = entry?.CorrectTo ?? "";
        }

        private void lstCorrections_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is AutoCorrectionEntry entry)
                e.Value = entry.Word + " -> " + entry.CorrectTo;
        }
    }
}
